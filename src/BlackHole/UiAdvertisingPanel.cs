/*
 * Handles the offer to remove ads for a day. Btn_X and Btn_BG close the panel. Btn_Video asks
 * AdsManager to play its removeAdsAds video and listens for AdsDone. When that event carries the
 * one-day remove-ads name, the panel closes and hides the parent menu's ads button.
 */
using KEngine;
using KEngine.UI;
using UnityEngine;

namespace BlackHole
{
    /// <summary>
    /// Offers a video that removes ads for the day.
    /// </summary>
    public class UiAdvertisingPanel : UiPanel
    {
        public override void BtnClick(GameObject btn)
        {
            base.BtnClick(btn);
            if (btn.name == "Btn_X" || btn.name == "Btn_BG")
            {
                Close(true);
            }
            if (btn.name == "Btn_Video")
            {
                // Removing before adding keeps a single listener however many times the video
                // button is pressed.
                EventControl.RemoveListener<string>(this, "AdsDone", AdsDone);
                EventControl.AddListener<string>(this, "AdsDone", AdsDone);
                Singleton<AdsManager>.Instance.ShowAds(Singleton<AdsManager>.Instance.removeAdsAds);
            }
        }

        void AdsDone(string name)
        {
            if (name == AdsManager.ADS_remove_ads_one_day)
            {
                Close(true);
                (ParentPanel as UiMenuPanel).AdsBtnObj.SetActive(false);
            }
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            // Drops every listener this panel still holds, so no AdsDone reaches it once it is
            // gone.
            EventControl.RemoveListener(this);
        }
    }
}
