/*
 * Tracks a scene object's eat level and starting pose, hides it once it falls below y -60, and in
 * game mode 2 brings it back after it is disabled. Awake applies the layer to the whole hierarchy,
 * reads the level from the name through ScoreConfig and stores the local pose that the delayed
 * restore later reapplies.
 */
using UnityEngine;
using DG.Tweening;

namespace BlackHole
{
    /// <summary>
    /// 建筑物
    /// </summary>
    public class BaseBuilding : MonoBehaviour
    {
        /// <summary>
        /// 等级
        /// </summary>
        public int Level;
        /// <summary>
        /// 默认位置
        /// </summary>
        public Vector3 StartPosition;
        /// <summary>
        /// 默认欧拉旋转角度
        /// </summary>
        public Vector3 StartEulerAngles;
        /// <summary>
        /// 默认层
        /// </summary>
        public int Layer = LayerMgr.Building;

        private void Awake()
        {
            SetLayer(Layer);
            // Only objects starting below y 5 read their level from the name; higher ones keep the
            // serialized Level until a collision overwrites it.
            if (this.transform.position.y < 5f)
            {
                Level = GetLevel(this.gameObject.name);
            }
            StartPosition = this.transform.localPosition;
            StartEulerAngles = this.transform.localEulerAngles;
        }

        void FixedUpdate()
        {
            if (this.transform.position.y < -60f)
                this.gameObject.SetActive(false);
        }

        private void OnDisable()
        {
            if (CommonData.GameMode == 2)
            {
                if (this.gameObject.GetComponent<CarActor>() != null || this.gameObject.GetComponent<PersonActor>() != null || CommonData.GameOver)
                {
                    return;
                }

                // A 30-second tween toward unit scale acts as the delay; on completion the object
                // is reactivated, made kinematic and returned to the local pose stored in Awake.
                this.transform.DOScale(Vector3.one, 30).OnComplete(() => {
                    if (this.gameObject == null) return;
                    this.gameObject.SetActive(true);
                    this.gameObject.GetComponent<Rigidbody>().isKinematic = true;
                    this.transform.localPosition = StartPosition;
                    this.transform.localEulerAngles = StartEulerAngles;
                });
            }
        }

        private void OnCollisionEnter(Collision collision)
        {
            if (this.transform.position.y < 1f)
                return;

            // Contacts below y 1 are ignored; touching a building-tagged object takes the level
            // from that object's name, any other contact re-reads this object's own name.
            Level = GetLevel(collision.gameObject.tag== "building" ? collision.gameObject.name : this.gameObject.name);
        }

        public void SetLayer(int layer)
        {
            foreach (var item in this.transform.GetComponentsInChildren<Transform>())
            {
                item.gameObject.layer = layer;
            }
        }

        private int GetLevel(string buildingName)
        {
            // Example: a name starting "3012" passes the first-digit check and, if this object has
            // a BoxCollider, looks up key "3012" and parses column 4 as the level. A first
            // character of 7, 9, 0 or a non-digit, no BoxCollider or a missing key gives 0. The
            // name needs at least four characters once the check passes.
            var starString = buildingName.Substring(0, 1);
            if (starString == "1" || starString == "2" || starString == "3" || starString == "4" || starString == "5" || starString == "6" || starString == "8")
            {
                if (this.transform.GetComponent<BoxCollider>() != null)
                {
                    string key = buildingName.Substring(0, 4);
                    if (ConfigMgr.ScoreConfig.TryGetValue(key, out string[] value))
                        return int.Parse(value[4]);
                }

            }
            return 0; 
        }
    }
}
