/*
 * Holds a static list of scene buildings that can be eaten and answers which of them a hole of a
 * given level may eat now. InitPool fills the list from a transform array, GetEateBuildings
 * filters it by BaseBuilding level, activity and height, and RemoveBuilding drops eaten entries.
 * The lists are shared by every caller.
 */
using System.Collections.Generic;
using KEngine;
using UnityEngine;
namespace BlackHole {
    public class BuildingPool {
        static List<Transform> BuildingBuffer = new List<Transform>();

        /// <summary>
        /// Discards the previous contents, then keeps only transforms tagged building that carry a
        /// BoxCollider.
        /// </summary>
        public static void InitPool(Transform[] array) {
            BuildingBuffer.Clear();
            LockBuildings.Clear();

            foreach (var item in array) {
                if (item.gameObject.tag != "building") continue;

                //地面没有碰撞箱，所有只对有碰撞箱的长度检测
                if (item.gameObject.GetComponent<BoxCollider>() == null)
                    continue;

                BuildingBuffer.Add(item);
            }

            Log.Warning("count: " + BuildingBuffer.Count);
        }

        /// <summary>
        /// 建筑物，不包括矮的车辆类
        /// </summary>
        public static List<Transform> LockBuildings = new List<Transform>();
        /// <summary>
        /// 获得可以吃掉的半径距离内建筑物
        /// </summary>
        /// <param name="level"></param>
        /// <returns></returns>
        public static List<Transform> GetEateBuildings(int level) {
            // Active entries of LockBuildings are removed, walking backwards so RemoveAt does not
            // skip items.
            for (int i = LockBuildings.Count - 1; i >= 0; i--) {
                if (LockBuildings[i].gameObject.activeInHierarchy)
                    LockBuildings.RemoveAt(i);
            }

            var sameFloorBuildings = new List<Transform>();
            foreach (var item in BuildingBuffer) {
                var buildingScript = item.GetComponent<BaseBuilding>();
                if (buildingScript == null)
                    continue;

                // Returns a new list of active buildings with a BaseBuilding whose Level is at
                // most the given level and whose y is below 1; at level 3 that includes levels 0
                // to 3.
                if (buildingScript.Level <= level) {
                    if (item.gameObject.activeInHierarchy) {
                        if (item.position.y < 1f) {
                            sameFloorBuildings.Add(item);
                        }
                    }
                }
            }
            return sameFloorBuildings;
        }

        /// <summary>
        /// 将已经吃掉的移除池子
        /// </summary>
        /// <param name="tr"></param>
        public static void RemoveBuilding(Transform tr) {
            // Removing a transform that is not pooled does nothing.
            if (BuildingBuffer.Contains(tr)) {
                BuildingBuffer.Remove(tr);
            }
        }
    }
}
