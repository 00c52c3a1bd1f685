/*
 * Sits on a hole's trigger child and decides what the hole swallows. While the hole is alive,
 * bodies inside are pushed down and made non-kinematic, and objects whose BaseBuilding level is
 * within the hole's level move to the parent's layer with their car or ship AI stopped. On exit,
 * an object on that layer below y -2 is handed to the callback from Set, while one leaving higher
 * returns to the default layer with its AI restarted. Set must run before the enter and stay
 * handlers fire.
 */
using KEngine;
using UnityEngine;

namespace BlackHole {
    public class ColliderTrigger : MonoBehaviour {
        private BasePlayer _player;
        private System.Action<Transform> _onTriggerExitCallBack;
        private Rigidbody _r;
        private BaseBuilding _script;
        private Vector3 _enterPosition;
        public void Set(BasePlayer player, System.Action<Transform> callback) {
            _player = player;
            _onTriggerExitCallBack = callback;
        }
        void OnTriggerEnter(Collider c) {
            _enterPosition = _player.transform.position;
        }
        void OnTriggerStay(Collider c) {
            // A dead hole releases objects still on its layer so they stop falling through, and
            // restarts a car's or ship's AI.
            if (_player.IsDead) {
                if (c.gameObject.layer == _player.gameObject.layer) {
                    c.gameObject.layer = LayerMgr.Default;
                    var car = c.gameObject.GetComponent<CarActor>();
                    if (car != null) {
                        car.StartAI();
                    }
                }
                return;
            }
            _r = c.GetComponent<Rigidbody>();
            if (_r != null) {
                // The force scales with mass, so each body gets the same 200 units per second
                // squared of downward acceleration on every physics step it stays inside.
                _r.AddForce(Vector3.down * 200 * _r.mass);
                 _r.isKinematic = false;
            }

            _script = c.gameObject.GetComponent<BaseBuilding>();
            // The push above applies to every body inside; only this layer change is level-gated,
            // so a level-3 hole takes levels 0 to 3 and leaves level-4 objects on their own layer.
            if (_script != null && _player.HoleLevel >= _script.Level) {
                c.gameObject.layer = this.transform.parent.gameObject.layer;
                var car = c.gameObject.GetComponent<CarActor>();
                if (car != null) {
                    car.StopAI();
                }
                var ship = c.gameObject.GetComponent<ShipTrigger>();
                if (ship != null) {
                    ship.StopAI();
                }
            }
        }
        void OnTriggerExit(Collider c) {
            // Objects that OnTriggerStay never moved to the hole's layer are ignored on exit.
            if (c.gameObject.layer != this.transform.parent.gameObject.layer) return;

            // Below y -2 counts as swallowed and scored; a swallowed ship is restarted afterwards.
            if (c.transform.position.y < -2f && _onTriggerExitCallBack != null) {
                _onTriggerExitCallBack(c.transform);

                var ship = c.GetComponent<ShipTrigger>();
                if (ship != null) {
                    ship.ReStart();
                }
            }
            else {
                c.gameObject.layer = LayerMgr.Default;
                var car = c.gameObject.GetComponent<CarActor>();
                if (car != null) {
                    car.StartAI();
                }
                var ship = c.gameObject.GetComponent<ShipTrigger>();
                if (ship != null) {
                    ship.StartAI();
                }
            }
        }
    }
}
