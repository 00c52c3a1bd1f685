using System;
using UnityEngine;

namespace KEngine
{
    /// <summary>
    /// Runs an action at once and then every interval (scaled time), CurrentTime counting the
    /// time passed, until CurrentTime reaches total; that last call included.
    /// </summary>
    public class Timer : MonoBehaviour
    {
        public float CurrentTime;
        private float _total;
        private float _interval;
        private Action _action;

        public void StartInvokeRepeating(float total, float interval, Action action)
        {
            CancelInvoke();
            CurrentTime = 0;
            _total = total;
            _interval = interval;
            _action = action;
            InvokeRepeating("Tick", interval, interval);
            action();
        }

        private void Tick()
        {
            CurrentTime += _interval;
            // Stopped before the call, which may destroy this object.
            if (CurrentTime >= _total) CancelInvoke();
            _action();
        }
    }
}
