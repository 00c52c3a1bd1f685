/*
 * Countdown overlay for game start. From Awake it calls StartGame once a second, which shows 3, 2,
 * 1 and 0 with a pop animation, then on the next tick hides the panel, stops repeating and
 * dispatches Game_StartDownTimeFinish.
 */
using UnityEngine;
using KEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using KEngine.UI;

namespace BlackHole
{
   public class UiPlayGameStartPanel: UiPanel
    {
        public Text LabStartGameDownTime;
        private int _startTime = 3;
        public override void Awake()
        {
            base.Awake();
            LabStartGameDownTime = (Text)UIComponents["Lab_StartGameDownTime"];
            InvokeRepeating("StartGame", 0, 1);
        }

        public override void Start()
        {
            base.Start();
            transform.localPosition = new Vector3(0, 388, 0);
        }

        private void StartGame()
        {
            // The check comes before the display, so 0 is still shown and the finish event fires
            // one tick later, about four seconds after Awake.
            if (_startTime < 0)
            {
                Hide();
                CancelInvoke();
                EventControl.Dispatch(this,"Game_StartDownTimeFinish");
                return;
            }
            LabStartGameDownTime.text = _startTime.ToString();
            AnimMgr.EnlargeAndShrink(LabStartGameDownTime.transform, 1.6f, 0.4f, null);
            _startTime--;
        }
    }
}
