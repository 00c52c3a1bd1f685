using UnityEngine;

namespace BlackHole
{
    /// <summary>A car: drives straight on and turns back at the map's edge; a hole's pull stops it.</summary>
    public class CarActor : MonoBehaviour
    {
        public float Speed = 6f;
        private bool _running = true;

        public void StopAI()
        {
            _running = false;
        }

        public void StartAI()
        {
            _running = true;
        }

        protected virtual void Update()
        {
            if (!_running) return;
            Vector3 next = transform.position + transform.forward * Speed * Time.deltaTime;
            if (SceneMgr.Instance.ClampInMap(next) != next)
                transform.eulerAngles += new Vector3(0, 180, 0);
            else
                transform.position = next;
        }
    }
}
