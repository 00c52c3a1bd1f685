/*
 * Tooltip for a skin item. ShowSkinTips fills a description and a colored progress line from the
 * skin config and the user's stats. Update then keeps the tooltip lined up horizontally with the
 * item and shrinks it as it moves away from the center.
 */
using KEngine;
using KEngine.UI;
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace BlackHole
{
    public class UiSkinTipsPanel : UiPanel
    {
        public Text LabContent, LabCurProgress;
        public Transform TrCurItem;
        public override void Awake()
        {
            base.Awake();
            // Index 0 puts the tooltip first among its siblings, so it draws behind them.
            gameObject.GetRectTransform().SetSiblingIndex(0);
            LabContent = (Text)UIComponents["Lab_Content"];
            LabCurProgress = (Text)UIComponents["Lab_CurProgress"];
        }

        public override void Update()
        {
            base.Update();
            if (TrCurItem != null)
            {
                transform.position = new Vector3(TrCurItem.transform.position.x, transform.position.y, transform.position.z);
                // Scale drops linearly with horizontal offset: at x 0 it is 1, and at x ±360 it is
                // (360 - 180) / 360 = 0.5.
                transform.localScale = Vector3.one * (360 - Mathf.Abs(transform.localPosition.x) / 2) / 360;
            }
        }

        public void ShowSkinTips(Transform trItem,string key)
        {
            Show();
            TrCurItem = trItem;
            // The panel is already shown and following the item before this check, so an unknown
            // key leaves the previous text in place.
            if (!ConfigMgr.SkinConfig.ContainsKey(key)) return;
            // The config row gives the description at index 3 and a hex color at index 2, and that
            // color wraps the progress text as a rich-text color tag.
            string[] skinArr = ConfigMgr.SkinConfig[key];
            UserData userdata = HoleDataMgr.UserData;
            LabContent.text = skinArr[3];
            string curProgress = string.Empty;
            // The key has to parse as an integer. Keys with no case below leave the progress line
            // empty. Cases 9 and 10 both show the current rank name from the level config, and
            // cases 12 to 16 show different counters under the same label as 11.
            switch (int.Parse(key))
            {
                case 8:
                    curProgress = string.Format("<color=#{0}>{1}</color>", skinArr[2].Trim(), "连续登陆：" + userdata.LoignCount+" 天");
                    break;
                case 9:
                case 10:
                    curProgress = string.Format("<color=#{0}>{1}</color>", skinArr[2].Trim(), "当前段位：" + ConfigMgr.UserLevelConfig[userdata.Level.ToString()][2]);
                    break;
                case 11:
                    curProgress = string.Format("<color=#{0}>{1}</color>", skinArr[2].Trim(), "最高分：" + userdata.MaxScore);
                    break;
                case 12:
                    curProgress = string.Format("<color=#{0}>{1}</color>", skinArr[2].Trim(), "最高分：" + userdata.EateLouMaxCount);
                    break;
                case 13:
                    curProgress = string.Format("<color=#{0}>{1}</color>", skinArr[2].Trim(), "最高分：" + userdata.EateCarMaxCount);
                    break;
                case 14:
                    curProgress = string.Format("<color=#{0}>{1}</color>", skinArr[2].Trim(), "最高分：" + userdata.EatePeopleMaxCount);
                    break;
                case 15:
                    curProgress = string.Format("<color=#{0}>{1}</color>", skinArr[2].Trim(), "最高分：" + userdata.EatePoliceMaxCount);
                    break;
                case 16:
                    curProgress = string.Format("<color=#{0}>{1}</color>", skinArr[2].Trim(), "最高分：" + userdata.KillMaxCount);
                    break;
            }
            LabCurProgress.text = curProgress;
            // Resets scale and position so the tooltip starts centered until Update moves it.
            transform.localScale = Vector3.one;
            transform.localPosition = Vector3.zero;
        }
    }
}
