using UnityEngine;

namespace BlackHole
{
    /// <summary>A ship: sails as a car drives; once swallowed it starts again from where it began.</summary>
    public class ShipTrigger : CarActor
    {
        private Vector3 _startPosition;
        private Quaternion _startRotation;

        void Start()
        {
            Speed = 3f;
            _startPosition = transform.position;
            _startRotation = transform.rotation;
        }

        public void ReStart()
        {
            var body = GetComponent<Rigidbody>();
            body.isKinematic = true;
            body.velocity = Vector3.zero;
            transform.position = _startPosition;
            transform.rotation = _startRotation;
            gameObject.layer = LayerMgr.Building;
            gameObject.SetActive(true);
            StartAI();
        }
    }
}
