/*
 * Settings panel that binds a vibration toggle and a three-step graphics selector to
 * HoleDataMgr.UserData.setting. Awake caches the widgets and calls Initialize, which applies the
 * stored graphics level to scene lighting and Unity quality. Show attaches the toggle listener and
 * OnDestroy removes it. The Btn_Graphic click and the static SetGraphicLevel share one rule: a
 * stored level not found in Level falls back to index 1.
 */
namespace BlackHole
{
    using KEngine.UI;
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;

    public class UISettingPanel : UiPanel
    {
        public Toggle ShockSwitch;
        public Button BtnClose;
        public Text Lab_open;
        public Text Lab_GraphicLevel;
        /// <summary>
        /// Maps a Level index (0 to 2) to the label shown for it; its Count sets the cycle length
        /// in BtnClick.
        /// </summary>
        protected Dictionary<int, string> graphicDic = new Dictionary<int, string>();
        /// <summary>
        /// Stored GraphicLevel values; each is also passed directly to
        /// QualitySettings.SetQualityLevel as a quality index.
        /// </summary>
        public static List<int> Level = new List<int> { 1, 3, 5 };

        public UISettingPanel()
        {
            graphicDic.Add(0, "低");
            graphicDic.Add(1, "中");
            graphicDic.Add(2, "高");
        }

        public override void Awake()
        {
            base.Awake();
            this.ShockSwitch = ((GameObject) this.UIComponents["Obj_ShockSwitch"]).GetComponent<Toggle>();
            this.Lab_open = (Text) this.UIComponents["Lab_open"];
            this.Lab_GraphicLevel = (Text) this.UIComponents["Lab_GraphicLevel"];
            this.Initialize();
        }

        public override void BtnClick(GameObject btn)
        {
            base.BtnClick(btn);
            if ((btn.name == "Btn_Close") || (btn.name == "Btn_SettingBG"))
            {
                base.Close(true);
            }
            if (btn.name == "Btn_Graphic")
            {
                // Cycles to the next level. A stored 3 gives index 1 and key 2, so GraphicLevel
                // becomes 5 and the label becomes graphicDic[2]. A stored 5 gives key 0 and wraps
                // back to 1.
                int index = Level.IndexOf(HoleDataMgr.UserData.setting.GraphicLevel);
                if (index == -1)
                {
                    index = 1;
                    HoleDataMgr.UserData.setting.GraphicLevel = Level[index];
                }
                int key = (index + 1) % this.graphicDic.Count;
                HoleDataMgr.UserData.setting.GraphicLevel = Level[key % Level.Count];
                this.Lab_GraphicLevel.text = this.graphicDic[key];
                // Scene lighting stays on for every level but the lowest.
                KEngine.UnitySingleton<SceneMgr>.Instance.ActiveLight(key != 0);
                QualitySettings.SetQualityLevel(Level[key % Level.Count]);
            }
        }

        protected void Click()
        {
            base.Close(true);
        }

        protected void Initialize()
        {
            // ShockOpen is stored as an int where 1 means on; any other value shows the toggle
            // off.
            this.ShockSwitch.isOn = HoleDataMgr.UserData.setting.ShockOpen == 1;
            this.Lab_open.text = this.ShockSwitch.isOn ? "开" : "关";
            int index = Level.IndexOf(HoleDataMgr.UserData.setting.GraphicLevel);
            if (index == -1)
            {
                index = 1;
                HoleDataMgr.UserData.setting.GraphicLevel = Level[index];
            }
            this.Lab_GraphicLevel.text = this.graphicDic[index];
            KEngine.UnitySingleton<SceneMgr>.Instance.ActiveLight(index != 0);
            QualitySettings.SetQualityLevel(Level[index % Level.Count]);
        }

        public override void OnDestroy()
        {
            this.UnRegister();
            base.OnDestroy();
        }

        /// <summary>
        /// Called from Show, so the listener is attached only after Awake has resolved ShockSwitch.
        /// </summary>
        protected void Register()
        {
            this.ShockSwitch.onValueChanged.AddListener(this.Shock_OnValueChanged);
        }

        /// <summary>
        /// Applies a level without the panel open. SetGraphicLevel(2) is not in Level, so it falls
        /// back to index 1 and stores 3.
        /// </summary>
        public static void SetGraphicLevel(int level)
        {
            int index = Level.IndexOf(level);
            if (index == -1)
            {
                index = 1;
                HoleDataMgr.UserData.setting.GraphicLevel = Level[index];
            }
            HoleDataMgr.UserData.setting.GraphicLevel = Level[index % Level.Count];
            KEngine.UnitySingleton<SceneMgr>.Instance.ActiveLight(index != 0);
            QualitySettings.SetQualityLevel(Level[index % Level.Count]);
        }

        public override void Show()
        {
            base.Show();
            this.Register();
        }

        protected void Shock_OnValueChanged(bool b)
        {
            HoleDataMgr.UserData.setting.ShockOpen = b ? 1 : 0;
            this.Lab_open.text = b ? "开" : "关";
        }

        protected void UnRegister()
        {
            this.ShockSwitch.onValueChanged.RemoveAllListeners();
        }
    }
}
