using System.Linq;
using UnityEngine;

namespace BlackHole
{
    /// <summary>A rival hole. Once the match has started its state machine steers it.</summary>
    public class RobotHole : BasePlayer
    {
        private Machine _machine;

        protected override void Awake()
        {
            base.Awake();
            _machine = new Machine(gameObject);
            _machine.Register("Chase", new ChaseState());
        }

        protected override void Start()
        {
            base.Start();
            _machine.ChangeState("Chase");
        }

        protected override void Update()
        {
            base.Update();
            if (IsGameStart && !IsDead) _machine.OnUpdate();
        }
    }

    /// <summary>
    /// Heads for an active piece of ChaseBuildings within EateDistance, drawn at random so that rivals
    /// do not share targets, choosing again every ActionLimitTime or when the piece is gone; with
    /// none in reach it roams to a point of the map.
    /// </summary>
    public class ChaseState : BaseState
    {
        private BasePlayer _hole;
        private Transform _target;
        private Vector3 _point;
        private float _nextChoice;

        public override void Register(GameObject go)
        {
            base.Register(go);
            _hole = go.GetComponent<BasePlayer>();
        }

        public override void OnEnter()
        {
            _nextChoice = 0;
        }

        public override void OnUpdate()
        {
            if (Time.time >= _nextChoice || (_target != null && !_target.gameObject.activeInHierarchy))
            {
                Choose();
                _nextChoice = Time.time + CommonData.ActionLimitTime;
            }
            if (_target != null) _point = _target.position;
            Vector3 way = new Vector3(_point.x - transform.position.x, 0, _point.z - transform.position.z);
            Vector3 step = way.normalized * Mathf.Min(way.magnitude, _hole.MoveSpeed * Time.deltaTime);
            transform.position = SceneMgr.Instance.ClampInMap(transform.position + step);
        }

        private void Choose()
        {
            _target = null;
            if (_hole.ChaseBuildings != null)
            {
                var near = _hole.ChaseBuildings.Where(item => item != null && item.gameObject.activeInHierarchy
                    && Vector3.Distance(item.position, transform.position) < CommonData.EateDistance).ToList();
                if (near.Count > 0) _target = near[Random.Range(0, near.Count)];
            }
            if (_target == null)
            {
                float range = CommonData.EateDistance;
                _point = SceneMgr.Instance.ClampInMap(transform.position + new Vector3(Random.Range(-range, range), 0, Random.Range(-range, range)));
            }
        }
    }
}
