/*
 * Popup that shows a newly unlocked skin's image and text from ConfigMgr.SkinConfig and plays a
 * grow-then-fade animation.
 */
namespace BlackHole
{
    using KEngine;
    using KEngine.UI;
    using System;
    using UnityEngine;
    using UnityEngine.UI;

    public class UiSkinUnlockTipsPanel : UiPanel
    {
        public Image SkinImage;
        public Text ContentLab;

        public override void Awake()
        {
            base.Awake();
            this.SkinImage = base.transform.GetImageByName("Image_Skin");
            this.ContentLab = base.transform.GetTextByName("Lab_Content");
        }

        public void ShowSkinUnLockTips(int skinId, Action callback)
        {
            base.Show();
            // With an unknown skinId the panel is shown, but nothing is animated and callback is
            // not invoked.
            if (ConfigMgr.SkinConfig.ContainsKey(skinId.ToString()))
            {
                // Column 7 names the UI prefab under Prefabs/UiSkins whose Image sprite is copied;
                // column 3 is the text shown.
                string[] skinArr = ConfigMgr.SkinConfig[skinId.ToString()];
                GameObject uiSkin = Resources.Load<GameObject>("Prefabs/UiSkins/" + skinArr[7]);
                this.SkinImage.sprite = uiSkin.GetComponent<Image>().sprite;
                this.SkinImage.SetNativeSize();
                this.ContentLab.text = skinArr[3];
                // callback runs through AnimMgr once the animation ends; UiTipsPanel uses it to
                // advance its queue.
                AnimMgr.EnlargeAndCancelByOver(base.transform, 1f, 0.2f, 3f, callback);
            }
        }
    }
}
