/*
 * Play-screen panel that caches its HUD widgets from UIComponents, opens the pre-game start child
 * panel and attaches UiPlayMediator, which drives timers and event feedback. Every frame, Update
 * redraws the leaderboard from PlayerPool.GetPlayers(). The first three list entries fill rows 0
 * to 2, and row 3 shows the local user only when they fall outside those three. In mode 2 the top
 * label instead counts remaining opponents and ends the match when none are left.
 */
namespace BlackHole
{
    using DG.Tweening;
    using KEngine;
    using KEngine.UI;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;

    public class UiPlayPanel : UiPanel
    {
        public UiPlayMediator Mediator;
        public Text LabDownTime;
        public Text LabKillPlayer;
        public Text LabKillPlayerTips;
        public Text LabRestTimeTips;
        public Transform TrPlayers;
        public Transform TrHoleUp;
        public Transform TrKillPlayerTips;
        public Transform TrRestTimeTips;
        public GameObject ObjResurrection;
        public GameObject TopLeft;
        public GameObject TopRight;

        public override void Awake()
        {
            base.Awake();
            base.NewChildPanel<UiPlayGameStartPanel>("UI/UiPlay/UiPlayGameStartPanel", LoadType.Resources).Show();
            this.LabRestTimeTips = (Text) this.UIComponents["Lab_RestTimeTips"];
            this.LabKillPlayerTips = (Text) this.UIComponents["Lab_KillPlayerTips"];
            this.LabKillPlayer = (Text) this.UIComponents["Lab_KillCount"];
            this.LabDownTime = (Text) this.UIComponents["Lab_DownTime"];
            this.TrPlayers = (Transform) this.UIComponents["Tr_Players"];
            this.TrHoleUp = (Transform) this.UIComponents["Tr_HoleUp"];
            this.TrKillPlayerTips = (Transform) this.UIComponents["Tr_KillPlayerTips"];
            this.TrRestTimeTips = (Transform) this.UIComponents["Tr_RestTimeTips"];
            this.ObjResurrection = (GameObject) this.UIComponents["Obj_Resurrection"];
            this.TopLeft = (GameObject) this.UIComponents["Obj_Anchor_LeftUp"];
            this.TopRight = (GameObject) this.UIComponents["Obj_Anchor_RightUp"];
            // The top-corner HUD stays hidden until UiPlayMediator.StartGame turns it on after the
            // start countdown.
            this.ActivePlayerPanel(false);
            // Added after the widgets are cached, because the mediator's Awake reads this panel
            // and its fields.
            this.Mediator = base.gameObject.AddComponent<UiPlayMediator>();
            this.TrRestTimeTips.gameObject.SetActive(true);
            // The container stays active while its children are hidden; RestTimeTipsShow later
            // activates only the child it needs.
            this.TrRestTimeTips.HideAllChild();
        }

        public override void Start()
        {
            base.Start();
            ScreenAdapter.Instance.ChangeTopAnchor(this.TopLeft.transform, 0);
            ScreenAdapter.Instance.ChangeTopAnchor(this.TopRight.transform, 0);
        }

        public override void Update()
        {
            base.Update();
            this.UpdatePlayerScore(PlayerPool.GetPlayers());
        }

        public void ActivePlayerPanel(bool state)
        {
            this.TopLeft.SetActive(state);
            this.TopRight.SetActive(state);
        }

        public void UpdatePlayerScore(List<BasePlayer> list)
        {
            // Mode 2 writes the opponent count into LabDownTime, which the mediator's countdown
            // does not update in that mode.
            if (CommonData.GameMode == 2)
            {
                this.LabDownTime.text = string.Format("<size=36>{0}个对手</size>", PlayerPool.GetOtherPlayerCount() - 1);
                // Checked every frame, so EndGame is reached as soon as the count drops to zero or
                // below.
                if ((PlayerPool.GetOtherPlayerCount() - 1) <= 0)
                {
                    this.Mediator.EndGame(null);
                }
            }
            for (int i = 0; i < list.Count; i++)
            {
                BasePlayer tmpPlayer = list[i];
                // Only the player at list position 0 wears the crown.
                tmpPlayer.ActiveHuangguan(i == 0);
                if (i < 3)
                {
                    this.UpdateItemInfo(i, this.TrPlayers.GetChild(i), tmpPlayer);
                    // When the local user is within the first three, the extra row 3 is hidden.
                    if (tmpPlayer.PlayerName == HoleDataMgr.UserData.UserName)
                    {
                        this.TrPlayers.GetChild(3).gameObject.SetActive(false);
                    }
                    // Rows past the player count are hidden; for example, with two players row 2
                    // is turned off.
                    if (i >= PlayerPool.GetOtherPlayerCount())
                    {
                        this.TrPlayers.GetChild(i).gameObject.SetActive(false);
                    }
                    continue;
                }
                // A local user at position 5 is shown in row 3 with rank number 6.
                if (tmpPlayer.PlayerName == HoleDataMgr.UserData.UserName)
                {
                    this.TrPlayers.GetChild(3).gameObject.SetActive(true);
                    this.UpdateItemInfo(i, this.TrPlayers.GetChild(3), tmpPlayer);
                }
            }
        }

        /// <summary>
        /// cnt is the zero-based list position, displayed as cnt + 1. Mode 1 shows the score and
        /// mode 2 shows the HoleLevel.
        /// </summary>
        private void UpdateItemInfo(int cnt, Transform tr, BasePlayer tmpPlayer)
        {
            Text labScore = tr.GetTextByName("LabScore");
            if (CommonData.GameMode == 1)
            {
                labScore.text = string.Format("{0} - {1}分  {2}", cnt + 1, tmpPlayer.Score, tmpPlayer.PlayerName);
            }
            if (CommonData.GameMode == 2)
            {
                labScore.text = string.Format("玩家级别:{0} - {1}", tmpPlayer.HoleLevel, tmpPlayer.PlayerName);
            }
            if (tmpPlayer.PlayerName == HoleDataMgr.UserData.UserName)
            {
                tr.GetChildByName("ColorImage").gameObject.SetActive(true);
                // The local user's row gets a backing in their skin colour at alpha 180/255, with
                // white text. Other rows show text in the player's skin colour.
                tr.GetImageByName("ColorImage").color = new Color(tmpPlayer.SkinColor.r, tmpPlayer.SkinColor.g, tmpPlayer.SkinColor.b, 0.7058824f);
                labScore.color = Color.white;
            }
            else
            {
                tr.GetChildByName("ColorImage").gameObject.SetActive(false);
                labScore.color = tmpPlayer.SkinColor;
            }
        }
    }
}
