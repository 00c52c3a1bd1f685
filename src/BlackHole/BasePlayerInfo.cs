/*
 * Keeps per-hole counts of eaten objects and kills, and shows the hole's name and rank badge on a
 * PlayerInfo panel that follows the hole. Start creates the panel and fills it from the BasePlayer
 * on the same object. BasePlayer calls CalculateCount for each eaten object, and for a hole on the
 * player layer the score and counts are passed on to HoleDataMgr.
 */
using KEngine;
using UnityEngine;
using UnityEngine.UI;
namespace BlackHole {
    /// <summary>
    /// 玩家信息
    /// </summary>
    public class BasePlayerInfo : MonoBehaviour {
        public BasePlayer Player;
        public int LouCount;
        public int CarCount;
        public int PeopleCount;
        public int PoliceCount;
        public int KillCount;
        /// <summary>
        /// 是否是玩家
        /// </summary>
        protected bool IsPlayer { get { return this.gameObject.layer == LayerMask.NameToLayer("player"); } }
        public GameObject ObjPlayerInfo;
        void Start() {
            Player = this.gameObject.GetComponent<BasePlayer>();
            // ObjPlayerInfo stays null until this runs, which is why Update checks it.
            ObjPlayerInfo = UnityEngineExtend.CreateLocalChild(this.gameObject, Resources.Load<GameObject>("Prefabs/PlayerInfo"));
            SetPlayerNameAndLevel(Player.PlayerName, Player.PlayerLevel, Player.SkinColor);
        }
        void Update() {
            if (ObjPlayerInfo != null)
                ObjPlayerInfo.transform.position = new Vector3(this.transform.position.x, 0.05f, this.transform.position.z);
        }

        public void SetPlayerNameAndLevel(string playerName, int level, Color holeColor) {
            ObjPlayerInfo.GetTextByName("PlayerName").color = holeColor;
            ObjPlayerInfo.GetTextByName("PlayerName").text = playerName;
            SetDuanweiAndXing(ObjPlayerInfo.transform.GetChildByName("Tr_Bedge"), level);
        }

        /// <summary>
        /// 统计数量
        /// </summary>
        /// <param name="key"></param>
        public void CalculateCount(string key) {
            // One key can raise several counters, as 1008 counts toward both PoliceCount and
            // PeopleCount; a key in no list changes no counter but still reaches the HoleDataMgr
            // update below.
            if (key == "1008") {
                PoliceCount++;
            }
            if (key == "1005" || key == "1006" || key == "1007" || key == "1008" || key == "1009") {
                PeopleCount++;
            }
            if (key == "2013" || key == "3004" || key == "3005" || key == "3006" || key == "3007") {
                CarCount++;
            }
            if (key == "3011" || key == "3012" || key == "3013" || key == "3014" || key == "3015" || key == "3017" || key == "4002" || key == "4003" || key == "4004" || key == "4005" || key == "4006" || key == "4007" || key == "4009" || key == "5001" || key == "5002" || key == "5003" || key == "5004" || key == "5005" || key == "6001" || key == "6002" || key == "6003" || key == "6004" || key == "6005" || key == "6006") {
                LouCount++;
            }

            if (IsPlayer) {
                // MaxScore is only ever raised here.
                if (Player.Score > HoleDataMgr.UserData.MaxScore) {
                    HoleDataMgr.UserData.MaxScore = Player.Score;
                }
                HoleDataMgr.SetEateMaxCount(this);
                HoleDataMgr.UnLockNewSkinAndNotice();
            }
        }

        /// <summary>
        /// 设置段位
        /// </summary>
        /// <param name="trParent"></param>
        /// <param name="level"></param>
        private void SetDuanweiAndXing(Transform trParent, int level) {
            // Levels up to 6 use badges 1-2 with three stars each, later levels badges from 3 up
            // with five stars each. Example: level 5 gives badge 2 with 2 stars; level 12 gives
            // badge (5 / 5) + 3 = 4 with (5 % 5) + 1 = 1 star.
            int duanwei, xing;
            if (level <= 6) {
                duanwei = (level - 1) / 3 + 1;
                xing = (level - 1) % 3 + 1;
            }
            else {
                duanwei = ((level - 6) - 1) / 5 + 3;
                xing = ((level - 6) - 1) % 5 + 1;
            }

            trParent.HideAllChild();
            // If no child is named after the badge number, all badges stay hidden; the badge found
            // needs at least xing children to show as stars.
            var tr = trParent.Find(duanwei.ToString());
            if (tr == null) return;
            tr.gameObject.SetActive(true);

            tr.HideAllChild();
            for (int i = 0; i < xing; i++) {
                tr.GetChild(i).gameObject.SetActive(true);
            }
        }
    }
}
