/*
 * Level-up popup. UpdateUpLevelInfo shows the panel with the previous and new rank badges side by
 * side, plus their rank names from the level config; the close or background button hides it.
 */
using KEngine;
using KEngine.UI;
using UnityEngine.UI;

namespace BlackHole
{
    public class UiUpLevelPanel : UiPanel
    {
        public Text LabLevel, LabCurLevel, LabNextLevel;
        public override void Awake()
        {
            base.Awake();
            LabLevel = (Text)UIComponents["Lab_Level"];
            LabCurLevel = (Text)UIComponents["Lab_CurLevel"];
            LabNextLevel = (Text)UIComponents["Lab_NextLevel"];
        }

        public override void BtnClick(UnityEngine.GameObject btn)
        {
            base.BtnClick(btn);
            if (btn.name == "Btn_X" || btn.name == "Btn_Bg")
            {
                Hide();
            }
        }

        public void UpdateUpLevelInfo(int level)
        {
            Show();
            // The panel is shown even when the level is above 21; only its contents are skipped
            // then.
            if (level > 21) return;
            // The old badge uses level - 1. For level 1 that is 0, which the formula maps to rank
            // 1 with no stars, and the config lookup on the next lines then needs a "0" row.
            SetDuanweiAndXing(transform.GetChildByName("Obj_Bedge1"), level - 1);
            SetDuanweiAndXing(transform.GetChildByName("Obj_Bedge2"), level);
            LabLevel.text = "Lv." + level;
            LabCurLevel.text = ConfigMgr.UserLevelConfig[(level - 1).ToString()][2];
            LabNextLevel.text = ConfigMgr.UserLevelConfig[level.ToString()][2];
        }

        /// <summary>
        /// Same level-to-rank mapping as the menu badge (level 8 gives rank 3 with 2 stars), except
        /// that the rank is not stored.
        /// </summary>
        public void SetDuanweiAndXing(UnityEngine.Transform trParent, int level)
        {
            int duanwei, xing;
            if (level <= 6)
            {
                duanwei = ((level - 1) / 3) + 1;
                xing = ((level - 1) % 3) + 1;
            }
            else
            {
                duanwei = (((level - 6) - 1) / 5) + 3;
                xing = (((level - 6) - 1) % 5) + 1;
            }
            trParent.HideAllChild();
            UnityEngine.Transform trContent = trParent.Find(duanwei.ToString());
            if (trContent == null) return;
            trContent.gameObject.SetActive(true);
            trContent.HideAllChild();
            for (int i = 0; i < xing; i++)
            {
                trContent.GetChild(i).gameObject.SetActive(true);
            }
        }
    }

}
