/*
 * Popup that grants skin 7 after a reward ad. The close and background buttons close it through
 * the menu mediator, and the video button registers an AdsDone handler before showing the get-skin
 * ad.
 */
using KEngine;
using KEngine.UI;
using UnityEngine;
using UnityEngine.UI;

namespace BlackHole {
	public class UiReceiveSkinPanel : UiPanel
	{
   		public override void Awake()
		{
			base.Awake();
		}

		public override void BtnClick(GameObject btn)
		{
			base.BtnClick(btn);

            if (btn.name == "Btn_X"||btn.name== "Btn_BG")
            {
                ParentPanel.GetMediator<UiMenuMediator>().ActiveReceiveSkinPanel(false);
            }

            if (btn.name == "Btn_Video")
            {
                // Removing before adding keeps a single AdsDone handler even when the video button
                // is pressed several times.
                EventControl.RemoveListener<string>(this, "AdsDone", AdsDone);
                EventControl.AddListener<string>(this, "AdsDone", AdsDone);
                Singleton<AdsManager>.Instance.ShowAds(Singleton<AdsManager>.Instance.getSkinAds);
            }

        }

        void AdsDone(string name)
        {
            // AdsDone carries the ad name, and only the get-skin name closes the panel and grants
            // skin 7. The UpdateNewSkinTag call that follows then hides the receive button,
            // because the skin is now owned.
            if (name == AdsManager.ADS_get_skin)
            {
                ParentPanel.GetMediator<UiMenuMediator>().ActiveReceiveSkinPanel(false);
                HoleDataMgr.UserData.AddNewSkin(7, true);
                (ParentPanel as UiMenuPanel).UpdateNewSkinTag();
            }
        }
    }
}
