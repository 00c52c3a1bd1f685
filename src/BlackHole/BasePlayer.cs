/*
 * Drives one hole: it holds level, radius, speed, score and experience, eats objects reported by
 * its ColliderTrigger child, and each frame checks overlap with the other pooled holes so the
 * larger kills the smaller. Awake adds HoleSkin and BasePlayerInfo, finds the named children and
 * wires AddScore as the trigger callback. Eating starts three seconds after Start and stops on
 * GameOver. Passing UpLevelExp calls UpLevel, which reads the next radius and threshold through
 * SetHole. A killed hole is revived later in mode 1 and deactivated in mode 2.
 */
using System.Collections.Generic;
using DG.Tweening;
using KEngine;
using UnityEngine;
namespace BlackHole {
    /// <summary>
    /// 玩家
    /// </summary>
    public class BasePlayer : MonoBehaviour {
        /// <summary>
        /// 是否游戏开始
        /// </summary>
        public bool IsGameStart { get; private set; }

        public HoleSkin Skin;
        public BasePlayerInfo BaseInfo;
        public string PlayerName;
        public int PlayerLevel;

        public int HoleLevel;
        /// <summary>
        /// 黑洞大小
        /// </summary>
        public int HoleRadius { get; private set; }
        /// <summary>
        /// 是否被吃
        /// </summary>
        public bool IsDead { get; private set; }
        /// <summary>
        /// 速度
        /// </summary>
        public float MoveSpeed;
        /// <summary>
        /// 分数
        /// </summary>
        public int Score;
        /// <summary>
        /// 当前等级经验值
        /// </summary>
        public int CurLevelExp;
        /// <summary>
        /// 下级升级经验值
        /// </summary>
        public int UpLevelExp;

        private Transform _trTongzi;
        /// <summary>
        /// 黄冠
        /// </summary>
        public GameObject HuangguanObj;
        public GameObject BlackHole;
        public ColliderTrigger ColliderTrigger;
        /// <summary>
        /// 可以吃掉的建筑
        /// </summary>
        public List<Transform> ChaseBuildings;

        /// <summary>
        /// 皮肤颜色
        /// </summary>
        public string HoleColor;
        public Color SkinColor;
        public bool IsTrail;

        /// <summary>
        /// 是否是玩家
        /// </summary>
        protected bool IsPlayer { get { return this.gameObject.layer == LayerMask.NameToLayer("player"); } }

        private float _tmpDistance;
        private int _addScore;
        /// <summary>
        /// Every hole starts at level 1, radius 2 and minimum speed; the Huangguan, BlackHole and
        /// ColliderTrigger children are dereferenced directly, while Tongzi is null-checked in
        /// UpLevel.
        /// </summary>
        protected virtual void Awake()
        {
            Skin = this.gameObject.AddComponent<HoleSkin>();
            BaseInfo = this.gameObject.AddComponent<BasePlayerInfo>();

            IsGameStart = false;
            HoleLevel = 1;
            HoleRadius = 2;
            IsDead = false;

            MoveSpeed = CommonData.MinMoveSpeed;
            _trTongzi = this.transform.GetChildByName("Tongzi");
            HuangguanObj = this.transform.GetChildByName("Huangguan").gameObject;
            BlackHole = this.transform.GetChildByName("BlackHole").gameObject;
            BlackHole.SetActive(true);
            ColliderTrigger = this.transform.GetChildByName("ColliderTrigger").gameObject.AddComponent<ColliderTrigger>();
            ColliderTrigger.Set(this, AddScore);

            EventControl.AddListener(this, "GameOver", () => {
                IsGameStart = false;
            });
        }

        protected virtual void Start()
        {
            // IsGameStart stays false for three seconds, so AddScore leaves objects that drop into
            // the hole during that time.
            Invoke("GameStart", 3);
        }

        void GameStart()
        {
            IsGameStart = true;
        }

        protected virtual void Update()
        {
            if (!IsDead)
            {
                foreach (var item in PlayerPool.GetPlayers())
                {
                    if (item == this || item.IsDead) continue;

                    // Distance is horizontal: the other hole's position is lifted to this hole's
                    // height first.
                    _tmpDistance = Vector3.Distance(new Vector3(item.transform.position.x, this.transform.position.y, item.transform.position.z), this.transform.position);
                    // A kill needs the centres closer than half the radius difference, so equal
                    // radii never kill. Example: radii 6 and 2 give a threshold of 2, so centres
                    // 1.5 apart let the radius-6 hole kill the other.
                    if (_tmpDistance < Mathf.Abs(item.HoleRadius - HoleRadius) / 2f)
                    {
                        // Whichever hole's Update runs first marks the loser IsDead, so the same
                        // pair is not resolved twice in one frame.
                        if (item.HoleRadius > HoleRadius)
                            IsKilled(item);
                        else
                        {
                            item.IsKilled(this);
                            BaseInfo.KillCount++; //击杀榜统计
                            HoleDataMgr.UnLockNewSkinAndNotice();
                        }
                    }
                }
            }
        }

        public void ChangeSkin(int index)
        {
            // Column 2 of the skin row is the colour string and a column 5 of "1" turns the trail
            // on; for an unknown index the error is logged and the previous HoleColor is converted
            // again.
            if (ConfigMgr.SkinConfig.TryGetValue(index.ToString(), out string[] values))
            {
                HoleColor = values[2];
                IsTrail = values[5] == "1";
            }
            else
            {
                KEngine.Log.Error("ChangeSkin: " + index);
            }

            SkinColor = HoleColor.ConvertToColor();
            Skin.Change(index);
        }

        /// <summary>
        /// Hides this hole's visuals and credits the killer with HoleLevel * 5 points, e.g. 15 at
        /// level 3. The killer-side events fire only when PlayerPool.IsPlayer is true for the
        /// killer, and the grey camera and IsDead event only when it is true for this hole.
        /// </summary>
        public virtual void IsKilled(BasePlayer player)
        {
            IsDead = true;
            BlackHole.SetActive(false);
            Skin.SkinObj.SetActive(false);
            BaseInfo.ObjPlayerInfo.SetActive(false);

            //加经验值
            _addScore = (int)(HoleLevel * 1f / 2f * 10);
            player.Score += _addScore;
            if (PlayerPool.IsPlayer(player))
            {
                EventControl.Dispatch(this, "ScoreUpdate", _addScore);
                EventControl.Dispatch(this, "KillPlayer", _addScore, this);
            }

            if (PlayerPool.IsPlayer(this))
            {
                SceneMgr.Instance.FollowCamera.ActiveGrey(true);
                EventControl.Dispatch(this, "IsDead", player);
            }

            // Mode 1 revives after CommonData.ResurrectionTime seconds through Invoke; mode 2
            // takes the hole out of play.
            if (CommonData.GameMode == 1)
            {
                Invoke("Resurrection", CommonData.ResurrectionTime);
            }

            if (CommonData.GameMode == 2)
            {
                this.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Clears IsDead and shows the visuals again; this must follow IsKilled, which hid them.
        /// </summary>
        public virtual void Resurrection()
        {
            IsDead = false;
            this.BlackHole.SetActive(true);
            Skin.SkinObj.SetActive(true);
            BaseInfo.ObjPlayerInfo.SetActive(true);

            //复活
            if (this.gameObject.name == SceneMgr.Instance.Player.gameObject.name)
            {
                SceneMgr.Instance.FollowCamera.ActiveGrey(false);
            }
            else
            {
                // Holes other than the one whose name matches SceneMgr's Player are moved by a
                // random whole offset from -30 to 29 on x and z and set to y 0; the matching one
                // stays in place.
                this.transform.position = new Vector3(this.transform.position.x + Random.Range(-30, 30), 0, this.transform.position.z + Random.Range(-30, 30));
            }
        }

        /// <summary>
        /// 设置层级
        /// </summary>
        /// <param name="layer"></param>
        public void SetLayer(int layer)
        {
            foreach (var item in this.transform.GetComponentsInChildren<Transform>())
            {
                // The ColliderTrigger child always goes to LayerMgr.Trigger, so its layer never
                // follows the requested one.
                item.gameObject.layer = item.name == "ColliderTrigger" ? LayerMgr.Trigger : layer;
            }
        }

        /// <summary>
        /// Called by ColliderTrigger with an object that left the trigger below y -2. After the
        /// start delay the object is hidden, dropped from BuildingPool, counted by BaseInfo under
        /// its four-character key and scored from column 3 of its ScoreConfig row; names shorter
        /// than four characters are ignored.
        /// </summary>
        protected virtual void AddScore(Transform tr)
        {
            if (tr.gameObject.tag == "building")
            {
                if (tr.name.Length < 4) return;

                if (IsGameStart)
                {
                    tr.gameObject.SetActive(false);
                    BuildingPool.RemoveBuilding(tr);
                    
                    string key = tr.name.Substring(0, 4);
                    BaseInfo.CalculateCount(key); //统计

                    if (!ConfigMgr.ScoreConfig.TryGetValue(key, out string[] values)) return;
                    int score = int.Parse(values[3]);
                    Score = Score + score;
                    if (this.gameObject.name == SceneMgr.Instance.Player.gameObject.name)
                    {
                        EventControl.Dispatch(this, "ScoreUpdate", score);
                    }

                    //计算经验值
                    Skin.CurExpImage.fillAmount = (Score - CurLevelExp) * 1f / (UpLevelExp - CurLevelExp);
                    if (Skin.CurExpImage.fillAmount >= 1)
                        Skin.CurExpImage.fillAmount = 0;
                    // At most one level is gained per eaten object, even if the score passes
                    // several thresholds at once.
                    if (Score >= UpLevelExp && CurLevelExp < UpLevelExp)
                    {
                        UpLevel();
                    }
                }
            }
        }

        protected virtual void UpLevel()
        {
            // Past level 20 the call only restores the cap, leaving radius, speed and thresholds
            // unchanged. Otherwise speed is MinMoveSpeed plus AddMoveSpeed per level above 1, e.g.
            // MinMoveSpeed + 3 * AddMoveSpeed at level 4.
            HoleLevel++;
            if (HoleLevel > 20)
            {
                HoleLevel = 20;
            }
            else
            {
                CurLevelExp = UpLevelExp;
                SetHole(HoleLevel);
                MoveSpeed = CommonData.MinMoveSpeed + (HoleLevel - 1) * CommonData.AddMoveSpeed;

                if (PlayerPool.IsPlayer(this))
                {
                    EventControl.Dispatch(this, "HoleUp", HoleLevel);
                }

                if (_trTongzi != null)
                {
                    _trTongzi.transform.position = new Vector3(this.transform.position.x, -0.1f, this.transform.position.z);
                }
            }
        }

        /// <summary>
        /// 设置黑洞属性
        /// </summary>
        public void SetHole(int level)
        {
            // A level missing from HoleLevelConfig changes nothing. Column 1 becomes the next
            // threshold and column 2 the radius, which is also the uniform scale reached over 0.2
            // seconds; ChaseBuildings is refreshed for the new level.
            var key = level.ToString();
            if (!ConfigMgr.HoleLevelConfig.TryGetValue(key, out var values))
                return;
            UpLevelExp = int.Parse(values[1]);
            HoleRadius = int.Parse(values[2]);

            this.transform.DOScale(Vector3.one * HoleRadius, 0.2f);
            ChaseBuildings = BuildingPool.GetEateBuildings(level);
        }

        /// <summary>
        /// 激活黄冠
        /// </summary>
        public void ActiveHuangguan(bool state)
        {
            HuangguanObj.SetActive(state);
        }

        protected virtual void OnDestroy()
        {
            // Pairs with the AddListener call made in Awake.
            EventControl.RemoveListener(this);
        }
    }
}
