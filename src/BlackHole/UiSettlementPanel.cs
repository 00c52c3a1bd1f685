/*
 * Result panel for mode 1. It attaches UiSettlementMediator to compute the ranking and, on
 * Btn_Continue, reloads the game scene behind the loading panel.
 */
namespace BlackHole
{
    using KEngine;
    using KEngine.UI;
    using UnityEngine;
    using UnityEngine.SceneManagement;

    public class UiSettlementPanel : UiPanel
    {
        private UiSettlementMediator _mediator;

        public override void Awake()
        {
            base.Awake();
            this._mediator = base.gameObject.AddComponent<UiSettlementMediator>();
        }

        public override void BtnClick(GameObject btn)
        {
            base.BtnClick(btn);
            if (btn.name == "Btn_Continue")
            {
                // The loading callback is registered before LoadScene. When it runs, it closes
                // this panel, shows the menu and plays an ad.
                KEngine.UI.PanelRoot.PopPanel.GetChildPanel<UiLoadingPanel>().Set("City", CommonData.GameMode, 10f, delegate {
                    this.CloseImmediate(false);
                    KEngine.UI.PanelRoot.WinPanel.GetChildPanel<UiMenuPanel>().Show();
                    Singleton<AdsManager>.Instance.ShowAds(Singleton<AdsManager>.Instance.jixuyouxi);
                });
                SceneManager.LoadScene("game");
            }
            if (btn.name == "Btn_Share")
            {
                Log.Debug("分享奖励翻倍");
            }
        }
    }
}
