/*
 * Holds skin-unlock popups in a queue. Each Skin_Unlock event appends the id and shows the head of
 * the queue; the popup's completion callback removes that id and shows the next one.
 */
namespace BlackHole
{
    using KEngine;
    using KEngine.UI;
    using System.Collections.Generic;
    using UnityEngine;

    public class UiTipsPanel : UiPanel
    {
        private List<int> _unLockSkinBuffer = new List<int>();

        public override void Awake()
        {
            base.Awake();
            // The child popup is created once here and stays hidden until an unlock arrives.
            base.NewChildPanel<UiSkinUnlockTipsPanel>("UI/UiTips/UiSkinUnlockTipsPanel", LoadType.Resources).Hide();
            EventControl.AddListener<int>(this, "Skin_Unlock", this.SkinUnlock);
        }

        private void SkinUnlock(int skinId)
        {
            this._unLockSkinBuffer.Add(skinId);
            this.UnLockSkinTips(this._unLockSkinBuffer[0]);
        }

        public void UnLockSkinTips(int skinId)
        {
            base.GetChildPanel<UiSkinUnlockTipsPanel>().ShowSkinUnLockTips(skinId, delegate {
                // Remove drops only the first matching entry, so a duplicated id stays queued for
                // one more showing.
                this._unLockSkinBuffer.Remove(skinId);
                if (this._unLockSkinBuffer.Count > 0)
                {
                    this.UnLockSkinTips(this._unLockSkinBuffer[0]);
                }
            });
        }
    }
}
