/*
 * Drives the in-match HUD for UiPlayPanel: it listens for score, kill, hole-growth and death
 * events, runs the end-of-match countdown on a Timer component, and finishes the match by opening
 * the settlement panel for the current CommonData.GameMode. For modes other than 2 the countdown
 * starts when the start countdown finishes. For mode 2, Update polls every frame until any
 * player's HoleLevel reaches 20, then starts the survival countdown. EndGame marks the game over,
 * closes the play panel and dispatches GameOver; all listeners registered in Awake are removed
 * together in OnDestroy.
 */
namespace BlackHole
{
    using DG.Tweening;
    using KEngine;
    using KEngine.UI;
    using System;
    using UnityEngine;
    using UnityEngine.UI;

    public class UiPlayMediator : UiMediator
    {
        public UiPlayPanel UiPlayPanel;
        private int Score;
        private Timer _downTimer;
        public GameObject FlapTextPrefab;
        private int _killCount;
        private bool _survivalDownTime;
        private bool _isVibrating;

        public override void Awake()
        {
            base.Awake();
            // Set from base.Panel, so this component must be added by UiPlayPanel.Awake after the
            // panel exists.
            this.UiPlayPanel = (UiPlayPanel) base.Panel;
            _downTimer = base.gameObject.AddComponent<Timer>();
            EventControl.AddListener<int>(this, "ScoreUpdate", this.FlapText);
            EventControl.AddListener<int, BasePlayer>(this, "KillPlayer", this.KillPlayer);
            EventControl.AddListener<int>(this, "HoleUp", this.HoleUp);
            EventControl.AddListener<BasePlayer>(this, "IsDead", this.IsDead);
            EventControl.AddListener(this, "Game_StartDownTimeFinish", this.StartGame);
            EventControl.AddListener(this, "Game_SurvivalDownTimeFinish", this.SurvivalDownTimeFinish);
        }

        public override void Update()
        {
            base.Update();
            // Polled every frame; _survivalDownTime latches true once the countdown starts, so the
            // Timer is started only once.
            this.SurvivalDownTimeFinish();
        }

        private void SurvivalDownTimeFinish()
        {
            // Also bound to Game_SurvivalDownTimeFinish in Awake; the latch makes that call and
            // the per-frame poll share a single start.
            if ((CommonData.GameMode == 2) && !_survivalDownTime)
            {
                foreach (BasePlayer player in PlayerPool.GetPlayers())
                {
                    // Any single player at HoleLevel 20 or above triggers the final countdown; the
                    // loop keeps checking the rest, but the result is the same.
                    if (player.HoleLevel >= 20)
                    {
                        _survivalDownTime = true;
                    }
                }
                if (_survivalDownTime)
                {
                    _downTimer.StartInvokeRepeating(CommonData.SurvivalModeEndDownTime, 1f, delegate {
                        // CurrentTime counts up, so restTime runs 15, 14, ... 0, one tick per second.
                        float restTime = CommonData.SurvivalModeEndDownTime - _downTimer.CurrentTime;
                        this.UiPlayPanel.LabRestTimeTips.gameObject.SetActive(true);
                        this.UiPlayPanel.LabRestTimeTips.text = restTime + string.Empty;
                        AnimMgr.EnlargeAndShrink(this.UiPlayPanel.LabRestTimeTips.transform, 1.6f, 0.4f, null);
                        if (restTime <= 0f)
                        {
                            this.EndGame(null);
                        }
                    });
                }
            }
        }

        /// <summary>
        /// Reached through the Game_StartDownTimeFinish event; shows the top-corner HUD that
        /// UiPlayPanel.Awake hid.
        /// </summary>
        public void StartGame()
        {
            this.UiPlayPanel.ActivePlayerPanel(true);
            if (CommonData.GameMode != 2)
            {
                _downTimer.StartInvokeRepeating(CommonData.GameEndDownTime, 1f, delegate {
                    // Remaining seconds, e.g. CurrentTime 75 gives restTime = 45 and the label 00:45.
                    float restTime = CommonData.GameEndDownTime - _downTimer.CurrentTime;
                    // This is an exact match, so the 60 and 30 second warnings each fire only on
                    // the one tick where restTime equals that value.
                    if (Math.Abs(restTime - 60f) <= 0f)
                    {
                        this.RestTimeTipsShow(60);
                    }
                    if (Math.Abs(restTime - 30f) <= 0f)
                    {
                        this.RestTimeTipsShow(30);
                    }
                    this.UiPlayPanel.LabDownTime.text = this.TimeStr((int) (restTime / 60f)) + ":" + this.TimeStr((int) (restTime % 60f));
                    // From 10 seconds down, the large centre label shows and pulses on every tick.
                    if (restTime <= 10f)
                    {
                        this.UiPlayPanel.LabRestTimeTips.gameObject.SetActive(true);
                        this.UiPlayPanel.LabRestTimeTips.text = restTime + string.Empty;
                        AnimMgr.EnlargeAndShrink(this.UiPlayPanel.LabRestTimeTips.transform, 1.6f, 0.4f, null);
                    }
                    if (restTime <= 0f)
                    {
                        this.EndGame(null);
                    }
                });
            }
        }

        /// <summary>
        /// player is used only in mode 2, where it names the player who ate the local player;
        /// passing null shows no such line.
        /// </summary>
        public void EndGame(BasePlayer player)
        {
            CommonData.SetGameOver(true);
            if (CommonData.GameMode == 1)
            {
                KEngine.UI.PanelRoot.WinPanel.NewChildPanel<UiSettlementPanel>("UI/UiSettlement/UiSettlementPanel", LoadType.Resources).Show();
            }
            if (CommonData.GameMode == 2)
            {
                KEngine.UI.PanelRoot.WinPanel.NewChildPanel<UiSurvivalSettlementPanel>("UI/UiSettlement/UiSurvivalSettlementPanel", LoadType.Resources).ShowResult(PlayerPool.GetPlayerRank(), player);
            }
            // The play panel closes only after the settlement panel is created, and GameOver is
            // dispatched last.
            this.UiPlayPanel.CloseImmediate(false);
            KEngine.EventControl.Dispatch(this, "GameOver");
        }

        /// <summary>
        /// At level 20 or above the banner text changes. The banner then rises from y 100 to 400
        /// over 0.6 s and hides itself.
        /// </summary>
        private void HoleUp(int level)
        {
            if (level >= 20)
            {
                this.UiPlayPanel.TrHoleUp.GetComponentInChildren<Text>().text = "最大黑洞";
            }
            this.UiPlayPanel.TrHoleUp.localPosition = new Vector3(0f, 100f, 0f);
            this.UiPlayPanel.TrHoleUp.gameObject.SetActive(true);
            this.UiPlayPanel.TrHoleUp.DOLocalMoveY(400f, 0.6f, false).SetEase(Ease.OutExpo).OnComplete(() => this.UiPlayPanel.TrHoleUp.gameObject.SetActive(false));
            UnitySingleton<SceneMgr>.Instance.SceneTools.OffShadowCast(level);
        }

        private void IsDead(BasePlayer tmpPlayer)
        {
            if (CommonData.GameMode == 1)
            {
                this.UiPlayPanel.ObjResurrection.SetActive(true);
                this.UiPlayPanel.ObjResurrection.GetTextByName("KilledLabel").text = string.Format("被<color=#{0}><size=48>{1}</size></color>吞了T_T", tmpPlayer.HoleColor.Trim(), tmpPlayer.PlayerName);
                // The 3-second scale tween on this transform serves as a timer that hides the
                // notice when it completes.
                base.transform.DOScale(Vector3.one, 3f).OnComplete(() => this.UiPlayPanel.ObjResurrection.SetActive(false));
            }
            // In mode 2 a death ends the match at once, passing the eater to the survival result
            // screen.
            if (CommonData.GameMode == 2)
            {
                this.EndGame(tmpPlayer);
            }
        }

        private void KillPlayer(int score, BasePlayer killedPlayer)
        {
            // The kill count is never reset within this component, so it totals kills for the
            // component's lifetime.
            this._killCount++;
            this.UiPlayPanel.LabKillPlayer.text = string.Format("吞噬{0}个对手", this._killCount);
            this.UiPlayPanel.LabKillPlayerTips.text = "成功吞噬对手 +" + score;
            this.UiPlayPanel.LabKillPlayerTips.color = killedPlayer.SkinColor;
            Transform trKillPlayerTips = this.UiPlayPanel.TrKillPlayerTips;
            trKillPlayerTips.gameObject.SetActive(true);
            trKillPlayerTips.localPosition = new Vector3(0f, 50f, 0f);
            trKillPlayerTips.DOLocalMoveY(330f, 1f, false).SetEase(Ease.OutExpo).OnComplete(() => trKillPlayerTips.gameObject.SetActive(false));
        }

        private void RestTimeTipsShow(int time)
        {
            this.UiPlayPanel.TrRestTimeTips.HideAllChild();
            Transform child = this.UiPlayPanel.TrRestTimeTips.Find("RestTimeTips");
            child.gameObject.SetActive(true);
            AnimMgr.EnlargeAndCancelByOver(child, 1f, 0.6f, 1f, null);
            // time is printed as given; callers pass 60 or 30.
            this.UiPlayPanel.TrRestTimeTips.GetTextByName("RestTimeTipsLabel").text = string.Format("{0}秒", time);
        }

        /// <summary>
        /// Pads to two digits: 5 gives "05" and 45 gives "45"; values of 100 or more are printed in
        /// full.
        /// </summary>
        private string TimeStr(int time)
        {
            if (time < 10)
            {
                return "0" + time;
            }
            return time + string.Empty;
        }

        private void FlapText(int score)
        {
            // The prefab is loaded on the first score event and then reused.
            if (this.FlapTextPrefab == null)
            {
                this.FlapTextPrefab = Resources.Load<GameObject>("Prefabs/FlapText");
            }
            GameObject go = base.gameObject.CreateLocalChild(this.FlapTextPrefab);
            go.GetComponentInChildren<Text>().text = "+" + score;
            go.transform.localPosition = new Vector3(0f, 100f, 0f);
            go.transform.DOLocalMoveY(180f, 0.6f, false).SetEase(Ease.OutExpo).OnComplete(() => {
                go.SetActive(false);
                Destroy(go);
            });
            if (HoleDataMgr.UserData.setting.ShockOpen == 1)
            {
                // _isVibrating throttles device vibration: after one 50 ms vibration, further
                // score events skip vibrating until the 0.05 s tween completes.
                if (!_isVibrating)
                {
                    _isVibrating = true;
                    Singleton<SDKManager>.Instance.Vibrate(50);
                    base.transform.DOScale(Vector3.one, 0.05f).SetEase(Ease.OutCirc).OnComplete(() => _isVibrating = false);
                }
            }
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            // Removes every listener this component registered in Awake.
            EventControl.RemoveListener(this);
        }
    }
}
