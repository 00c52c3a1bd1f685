/*
 * Main menu panel. Awake builds its hidden child panels (skin change, level up, receive skin,
 * settings), fetches its widgets by key and adds a UiMenuMediator, which the buttons and child
 * panels then go through. Show refreshes the menu each time it appears: it resets game state, the
 * banner ad and the new-skin badges. Pressing start saves the typed name, picks a random scene,
 * loads it and passes control to a loading panel whose callback opens the play panel. The rank
 * badge and experience bar are set from outside through UpdatePlayerInfo, and the mode chooser
 * slides the lower-right anchor away and back.
 */
using DG.Tweening;
using KEngine;
using KEngine.UI;
using UnityEngine;
using UnityEngine.UI;

namespace BlackHole
{
    public class UiMenuPanel : UiPanel
    {
        public UiMenuMediator Mediator;
        public Text LabMaxScore;
        public InputField InputName;
        public GameObject ActivePanel;
        public GameObject UserExpPanel;
        public GameObject AdsBtnObj;
        public GameObject ReceiveBtnObj;
        public Transform TrBedge;
        public Slider ExpSlider;
        public int DuanWei;
        public Image ImageSkinTag;
        public Text UnLockCountLabel;
        public UISettingPanel settingPanel;
        public Transform TrBackground;
        public GameObject ObjAnchorRightUp;
        public GameObject ObjRightDown;
        public GameObject Title1, Title2;

        protected Vector2 ModelChooseStartPos;

        protected float tweenTime = 0.5f;

        public override void Awake()
        {
            base.Awake();

            // Each child panel is created once here and hidden at once; only the settings panel is
            // also kept in a field.
            NewChildPanel<UiChangSkinPanel>("UI/UiMenu/UiChangSkinPanel").Hide();
            NewChildPanel<UiUpLevelPanel>("UI/UiMenu/UiUpLevelPanel").Hide();
            NewChildPanel<UiReceiveSkinPanel>("UI/UiMenu/UiReceiveSkinPanel").Hide();
            settingPanel = NewChildPanel<UISettingPanel>("UI/UiMenu/UiSettingPanel");
            settingPanel.Hide();
            // Widgets are looked up in the UIComponents table by key and cast to the type each
            // field holds.
            ActivePanel = (GameObject)UIComponents["Obj_ActivePanel"];
            LabMaxScore = (Text)UIComponents["Lab_MaxScore"];
            InputName = (InputField)UIComponents["Input_Name"];
            UserExpPanel = (GameObject)UIComponents["Obj_Anchor_LeftUp"];
            AdsBtnObj = (GameObject)UIComponents["Obj_HideAds"];
            ReceiveBtnObj = ((Button)UIComponents["Btn_Receive"]).gameObject;
            // The receive-skin button stays hidden until UpdateNewSkinTag shows it when skin 7 is
            // missing and the ad manager allows it.
            ReceiveBtnObj.SetActive(false);
            TrBedge = (Transform)UIComponents["Tr_Bedge"];
            ExpSlider = (Slider)UIComponents["Slider_Exp"];
            ImageSkinTag = (Image)UIComponents["Img_SkinTag"];
            UnLockCountLabel = transform.GetTextByName("Label_UnLockCount");
            TrBackground = (Transform)UIComponents["Tr_RD_BG"];
            ObjAnchorRightUp = (GameObject)UIComponents["Obj_Anchor_RightUp"];
            ObjRightDown = (GameObject)UIComponents["Obj_Anchor_RightDown"];

            Title1 = (GameObject)UIComponents["Obj_Title1"];
            Title2 = (GameObject)UIComponents["Obj_Title2"];

            // Saved before any tween moves the anchor, so ShowModelChooseBtn can return it to this
            // exact spot after GameModelClick slides it 600 units right.
            ModelChooseStartPos = (ObjRightDown.transform as RectTransform).anchoredPosition;

            // An empty or null saved name shows a placeholder prompt. Whatever else is in the
            // field gets saved as the name on start.
            InputName.text = string.IsNullOrEmpty(HoleDataMgr.UserData.UserName) ? "大神留个名吧" : HoleDataMgr.UserData.UserName;

            // The mediator is added at runtime, and Show and BtnClick both use it, so Awake has to
            // run before them.
            Mediator = gameObject.AddComponent<UiMenuMediator>();

            // Applies the saved game mode to the shared CommonData state, so starting without
            // opening the mode chooser uses the last choice.
            CommonData.SetGameMode(HoleDataMgr.UserData.GameModel);
        }

        public override void BtnClick(GameObject btn)
        {
            base.BtnClick(btn);

            if (btn.name == "Btn_Start")
            {
                Hide();
                // The placeholder text is stored back as an empty name, matching the Awake check,
                // so the prompt never becomes the saved user name.
                HoleDataMgr.UserData.UserName = InputName.text == "大神留个名吧" ? string.Empty : InputName.text;
                Mediator.Skin.gameObject.SetActive(false);
                Singleton<AdsManager>.Instance.HideAds(Singleton<AdsManager>.Instance.bannerAds);
                string[] scene_arr = new string[] { "City", "Haidao" };
                // Random.Range with int bounds excludes the upper bound, so the index is 0 or 1
                // and each of the two scenes has an even chance.
                string scene_name = scene_arr[UnityEngine.Random.Range(0, scene_arr.Length)];
                CommonData.SceneName = scene_name;
                UnityEngine.SceneManagement.SceneManager.LoadScene(scene_name);
                // The loading panel goes on the popup root and gets the scene, the mode and 2; its
                // callback opens the play panel on the window root and dispatches GameStart with
                // the same 2.
                PanelRoot.PopPanel
                    .NewChildPanel<UiLoadingPanel>("UI/UiLoading/UiLoadingPanel").Set(scene_name, CommonData.GameMode, 2, () =>
                {
                    PanelRoot.WinPanel.NewChildPanel<UiPlayPanel>("UI/UiPlay/UiPlayPanel").Show();
                    EventControl.Dispatch(this, "GameStart", 2);
                });
            }

            if (btn.name == "Btn_Skin")
            {
                Mediator.ActiveChangeSkinPanel(true);
            }

            if (btn.name == "Btn_Setting")
            {
                // Rebuilds the settings panel if the field is null; Awake is the only other place
                // in this class that assigns it.
                if (settingPanel == null)
                {
                    settingPanel = NewChildPanel<UISettingPanel>("UI/UiMenu/UiSettingPanel");
                }
                settingPanel.Show();
            }

            if (btn.name == "Btn_Ads")
            {
                NewChildPanel<UiAdvertisingPanel>("UI/UiMenu/UiAdvertisingPanel").Show();
            }

            if (btn.name == "Btn_GameModel")
            {
                GameModelClick();
            }

            if (btn.name == "Btn_Receive")
            {
                Mediator.ActiveReceiveSkinPanel(true);
            }
        }

        public override void Show()
        {
            base.Show();
            string channel=Singleton<SDKManager>.Instance.GetChannelName();
            // Two specific channel names get the second title object; every other channel,
            // including an empty or unknown one, gets the first.
            if (channel== "huawei"|| channel=="meizu")
            {
                Title1.SetActive(false);
                Title2.SetActive(true);
            }
            else
            {
                Title1.SetActive(true);
                Title2.SetActive(false);
            }
            // Each time the menu appears it clears the game-over flag, resets the scene and sets
            // Time.timeScale back to 1, so any stopped or scaled time from play is undone.
            CommonData.SetGameOver(false);
            UnitySingleton<SceneMgr>.Instance.ResetScene();
            Mediator.InitHoleSkin();
            LabMaxScore.text = "最高分:" + HoleDataMgr.UserData.MaxScore;
            Singleton<AdsManager>.Instance.ShowAds(Singleton<AdsManager>.Instance.bannerAds);
            // The remove-ads button follows the ad manager's flag on every show.
            AdsBtnObj.SetActive(Singleton<AdsManager>.Instance.CanShowRemoveAdsBtn);
            Time.timeScale = 1;
            UpdateNewSkinTag();
        }

        /// <summary>
        /// Updates the receive-skin button and the new-unlock counter badge.
        /// </summary>
        public void UpdateNewSkinTag()
        {
            // Skin 7 is the one the receive panel grants. If it is owned, the button hides. If
            // not, the button shows only when the ad manager allows it; otherwise it keeps its
            // current state, which is hidden from Awake.
            if (HoleDataMgr.UserData.GetSkin(7) == null)
            {
                if (Singleton<AdsManager>.Instance.CanShowGetSkinBtn)
                {
                    ReceiveBtnObj.SetActive(true);
                }
            }
            else
            {
                ReceiveBtnObj.SetActive(false);
            }

            // Counts skins flagged NewUnlock. With none, both the badge image and the number hide;
            // with two new skins, both show and the label reads 2.
            int newUnLockCount = 0;
            foreach (var skin in HoleDataMgr.UserData.SkinList)
            {
                if (skin.NewUnlock) newUnLockCount++;
            }

            if (newUnLockCount <= 0)
            {
                UnLockCountLabel.gameObject.SetActive(false);
                ImageSkinTag.gameObject.SetActive(false);
            }
            else
            {
                UnLockCountLabel.gameObject.SetActive(true);
                ImageSkinTag.gameObject.SetActive(true);
                UnLockCountLabel.text = newUnLockCount.ToString();
            }
        }

        /// <summary>
        /// This clears the NewUnlock flag on every skin, but hides only the tag image. The count
        /// label stays until UpdateNewSkinTag runs again.
        /// </summary>
        public void ClearNewSkinTag()
        {
            foreach (var skin in HoleDataMgr.UserData.SkinList)
            {
                skin.NewUnlock = false;
            }
            ImageSkinTag.gameObject.SetActive(false);
        }

        public void UpdatePlayerInfo(int level, int curExp, int maxExp)
        {
            // Levels above 21 leave the badge and bar untouched, since the rank mapping below
            // covers levels 1 to 21.
            if (level > 21) return;
            SetDuanweiAndXing(TrBedge, level);
            // Multiplying by 1.0f makes this a float division, so 30 of 120 experience gives 0.25
            // rather than an integer 0.
            ExpSlider.value = curExp * 1.0f / maxExp;
        }

        /// <summary>
        /// Maps a level to a rank and a star count. Levels 1 to 6 fill two ranks of three stars
        /// each, and levels 7 to 21 fill ranks 3 to 5 with five stars each. For example, level 5
        /// gives rank 2 with 2 stars, level 7 gives rank 3 with 1 star, and level 21 gives rank 5
        /// with 5 stars.
        /// </summary>
        private void SetDuanweiAndXing(Transform trParent, int level)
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
            // All ranks are hidden first. A rank is a child named by its number; if that child is
            // missing, the badge stays blank and DuanWei keeps its old value.
            trParent.HideAllChild();
            Transform trContent = trParent.Find(duanwei.ToString());
            if (trContent == null) return;
            trContent.gameObject.SetActive(true);
            trContent.HideAllChild();
            // Stars are the first xing children of the rank, in order, so each rank needs at least
            // as many children as its star count.
            for (int i = 0; i < xing; i++)
            {
                trContent.GetChild(i).gameObject.SetActive(true);
            }
            DuanWei = duanwei;
        }

        /// <summary>
        /// The lower-right anchor slides 600 units right over tweenTime, and the mode chooser panel
        /// opens only when that tween completes.
        /// </summary>
        protected void GameModelClick()
        {
            (ObjRightDown.transform as RectTransform)
                .DOAnchorPos(ModelChooseStartPos+Vector2.right*600, tweenTime, false).OnComplete(()=> {
                     NewChildPanel<UIModelChoose>("UI/UiMenu/UiModelChoosePanel").Show();
                });
        }

        /// <summary>
        /// Slides the anchor back to the position saved in Awake; the mode chooser calls this when
        /// it closes.
        /// </summary>
        public void ShowModelChooseBtn()
        {
            (ObjRightDown.transform as RectTransform)
                .DOAnchorPos(ModelChooseStartPos, tweenTime, false);
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            // Removes the event listeners registered with this panel as owner.
            EventControl.RemoveListener(this);
        }
    }
}
