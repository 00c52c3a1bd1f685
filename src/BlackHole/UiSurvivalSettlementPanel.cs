/*
 * Result panel for mode 2. ShowResult shows the final rank, looks up a reward for that rank, adds
 * it as experience to the menu mediator and picks the title by whether the player came first.
 * Btn_Continue reloads the game scene behind the loading panel and returns to the menu, as
 * UiSettlementPanel does.
 */
namespace BlackHole
{
    using KEngine;
    using KEngine.UI;
    using System;
    using UnityEngine;
    using UnityEngine.SceneManagement;
    using UnityEngine.UI;

    public class UiSurvivalSettlementPanel : UiPanel
    {
        public Text TitleLab;
        public Text BeEatLab;
        public Text RankLab;
        public Text RewardLab;

        public override void Awake()
        {
            base.Awake();
            this.TitleLab = (Text) base.UIComponents["Lab_Title"];
            this.BeEatLab = (Text) base.UIComponents["Lab_BeEat"];
            this.RankLab = (Text) base.UIComponents["Lab_Rank"];
            this.RewardLab = (Text) base.UIComponents["Lab_Reward"];
        }

        public override void BtnClick(GameObject btn)
        {
            base.BtnClick(btn);
            if (btn.name == "Btn_Continue")
            {
                KEngine.UI.PanelRoot.PopPanel.GetChildPanel<UiLoadingPanel>().Set("City", CommonData.GameMode, 10f, delegate {
                    this.CloseImmediate(false);
                    KEngine.UI.PanelRoot.WinPanel.GetChildPanel<UiMenuPanel>().Show();
                    Singleton<AdsManager>.Instance.ShowAds(Singleton<AdsManager>.Instance.jixuyouxi);
                });
                SceneManager.LoadScene("game");
            }
        }

        public void ShowResult(int rank, BasePlayer player = null)
        {
            base.Show();
            this.RankLab.text = rank.ToString();
            string key = rank.ToString();
            // Ranks without a RewardXing entry leave the reward label unchanged and add no
            // experience.
            if (ConfigMgr.RewardXing.ContainsKey(key))
            {
                this.RewardLab.text = ConfigMgr.RewardXing[key][1];
                // The reward is parsed back from the label, so column 1 must be a plain integer.
                KEngine.UI.PanelRoot.WinPanel.GetChildPanel<UiMenuPanel>().Mediator.AddExp(int.Parse(this.RewardLab.text));
            }
            // Rank 1 gets the winning title. Any other rank gets the game-over title and, when the
            // eater is known, a line naming them in their hole colour.
            if (rank > 1)
            {
                this.TitleLab.text = "游戏结束";
                if (player != null)
                {
                    this.BeEatLab.gameObject.SetActive(true);
                    this.BeEatLab.text = string.Format("被<color=#{0}><size=80>{1}</size></color>吞了T_T", player.HoleColor.Trim(), player.PlayerName);
                }
                else
                {
                    this.BeEatLab.gameObject.SetActive(false);
                }
            }
            else
            {
                this.TitleLab.text = "大吉大利";
                this.BeEatLab.gameObject.SetActive(false);
            }
        }
    }
}
