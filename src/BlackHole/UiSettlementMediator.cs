/*
 * Fills the end-of-match ranking for the settlement panel as soon as the component is added, in
 * its Awake. Up to seven players are written into grid rows named "0" to "6" in PlayerPool order.
 * The local user's row is highlighted and sets the title, the best score, the last rank and the
 * experience reward.
 */
namespace BlackHole
{
    using KEngine;
    using KEngine.UI;
    using UnityEngine;
    using UnityEngine.UI;

    public class UiSettlementMediator : UiMediator
    {
        public override void Awake()
        {
            base.Awake();
            this.ShowPlayersRank();
        }

        private void ShowPlayersRank()
        {
            base.gameObject.GetTextByName("Lab_Title").text = "吃鸡狂魔";
            Transform trItemGrid = base.transform.GetChildByName("Tr_ItemGrid");
            for (int i = 0; i < PlayerPool.GetPlayers().Count; i++)
            {
                // Rows exist only for the first seven positions; later players are skipped.
                if (i >= 7)
                {
                    continue;
                }
                Transform trans = trItemGrid.Find(i + string.Empty);
                BasePlayer player = PlayerPool.GetPlayers()[i];
                trans.GetTextByName("LabScore").text = player.Score + "分  " + player.PlayerName;
                trans.GetTextByName("LabScore").color = player.SkinColor;
                if (player.PlayerName == HoleDataMgr.UserData.UserName)
                {
                    // ConfigMgr.Titles is indexed by zero-based position, while lastRank and the
                    // reported rank are one-based.
                    base.gameObject.GetTextByName("Lab_Title").text = ConfigMgr.Titles[i];
                    HoleDataMgr.UserData.SetMaxScore(player.Score);
                    trans.GetChildByName("BlockImage").gameObject.SetActive(true);
                    trans.GetImageByName("BlockImage").color = new Color(player.SkinColor.r, player.SkinColor.g, player.SkinColor.b, 0.47058824f);
                    trans.GetTextByName("LabScore").color = Color.white;
                    UnitySingleton<SceneMgr>.Instance.lastRank = i + 1;
                    // The reward amount is read from the row's own LabWjx text; int.Parse throws
                    // if that text is not a plain integer.
                    int wjx = int.Parse(trans.GetTextByName("LabWjx").text);
                    UiMenuMediator mediator = KEngine.UI.PanelRoot.WinPanel.GetChildPanel<UiMenuPanel>().Mediator;
                    mediator.AddExp(wjx);
                    Singleton<SDKManager>.Instance.EventResult(mediator.Level.ToString(), (i + 1).ToString());
                    KEngine.Log.Info(string.Format("ShowPlayersRank level:{0} -- Rank:{1}", mediator.Level, i + 1));
                }
            }
        }
    }
}
