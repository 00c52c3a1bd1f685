using System;
using KEngine;
using KEngine.UI;
using UnityEngine;
using UnityEngine.UI;

namespace BlackHole
{
    /// <summary>
    /// Shows loading progress for a set time, then runs the callback.
    /// </summary>
    public class UiLoadingPanel : UiPanel
    {
        private Text _labProgress;
        private Slider _sliderProgress;
        private Timer _timer;

        public override void Awake()
        {
            base.Awake();
            _labProgress = (Text)UIComponents["Lab_Progress"];
            _sliderProgress = (Slider)UIComponents["Slider_Progress"];
            _timer = gameObject.AddComponent<Timer>();
        }

        public void Set(string scene, int mode, float seconds, Action callback)
        {
            Show();
            _timer.StartInvokeRepeating(seconds, 0.1f, () =>
            {
                float progress = Mathf.Min(_timer.CurrentTime / seconds, 1f);
                _labProgress.text = (int)Math.Round(progress * 100) + "%";
                _sliderProgress.value = progress;
                // The timer's last call is the one that reaches the total.
                if (_timer.CurrentTime >= seconds)
                {
                    Hide();
                    callback();
                }
            });
        }
    }
}
