/*
 * Loads, migrates and saves the player's progress as one JSON string under the PlayerPrefs key
 * "HoleUserData". Init loads that JSON, or builds UserData from older individual PlayerPrefs keys
 * when none is stored. It then updates the login streak and unlocks every configured skin whose
 * threshold is now met. Thresholds come from ConfigMgr.SkinConfig, so ConfigMgr must be
 * initialised first. Record setters only ever raise stored values, and Save writes the whole
 * object back.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BlackHole
{
    //玩家数据本地存储
    public class HoleDataMgr //玩家数据管理，里面的成员都是静态的static
    {
        public static UserData UserData;

        public static void Init()
        {
            UserData = new UserData();
            LoadLocalUserData();
            // Consecutive login days; LoignTime holds the last login day as yyyyMMdd.
            int today = DayNumber(DateTime.Now);
            // Runs once per day. If the stored day equals yesterday's number the count grows by
            // one, any other stored day resets it to 1, and a second launch on the same day
            // changes nothing.
            if (UserData.LoignTime != today)
            {
                UserData.LoignCount = UserData.LoignTime == DayNumber(DateTime.Now.AddDays(-1)) ? UserData.LoignCount + 1 : 1;
                UserData.LoignTime = today;
            }
            UnLockNewSkinAndNotice();
            KEngine.Log.Debug(PlayerPrefs.GetString("HoleUserData"));
        }

        private static int DayNumber(DateTime day)
        {
            // Packs year, month and day into one integer so days compare with ==. Month times 100
            // and a two-digit day cannot collide. AddDays(-1) handles month and year boundaries
            // before encoding.
            return day.Year * 10000 + day.Month * 100 + day.Day;
        }

        public static void Save()
        {
            // JsonUtility writes public fields, including SkinList and setting. PlayerPrefs.Save
            // then flushes to storage.
            PlayerPrefs.SetString("HoleUserData", JsonUtility.ToJson(UserData));
            PlayerPrefs.Save();
        }


        private static void LoadLocalUserData()
        {
            string data = PlayerPrefs.GetString("HoleUserData");
            if (!string.IsNullOrEmpty(data))
            {
                UserData = JsonUtility.FromJson<UserData>(data);
            }
            else
            {
                KEngine.Log.Info("Hole User Data Is Null...");
                UserData = new UserData();

                //转换老玩家数据
                string userLevel = PlayerPrefs.GetString("UserLevel", "1,0");
                if (!string.IsNullOrEmpty(userLevel))
                {
                    // The older string is used only when PlayerLevel is missing or at most 1.
                    // Otherwise the next check takes PlayerLevel.
                    if (PlayerPrefs.GetInt(PrefsData.PlayerLevel, 1) <= 1)
                    {
                        UserData.Level = int.Parse(userLevel.Split(',')[0]);
                    }
                }

                if (PlayerPrefs.GetInt(PrefsData.PlayerLevel, 1) > 1)
                {
                    UserData.Level = PlayerPrefs.GetInt(PrefsData.PlayerLevel, 1);
                }
                // A missing or zero experience key leaves CurExp at its default of 0.
                if (PlayerPrefs.GetInt("PlayerCurExp", 0) > 0)
                {
                    UserData.CurExp = PlayerPrefs.GetInt("PlayerCurExp", 0);
                }
                UserData.UserName = PlayerPrefs.GetString("PlayerName", string.Empty);
                UserData.MaxScore = PlayerPrefs.GetInt(PrefsData.MaxScore);

                //皮肤;
                UserData.CurSkin = PlayerPrefs.GetInt("CurSkin");
                // The legacy login day is assumed to use the same yyyyMMdd number that Init
                // compares against.
                UserData.LoignTime = PlayerPrefs.GetInt(PrefsData.LoginData, 0);
                UserData.LoignCount = PlayerPrefs.GetInt(PrefsData.LoginCount, 0);
                UserData.EateLouMaxCount = PlayerPrefs.GetInt(PrefsData.Skin12);
                UserData.EateCarMaxCount = PlayerPrefs.GetInt(PrefsData.Skin13);
                UserData.EatePeopleMaxCount = PlayerPrefs.GetInt(PrefsData.Skin14);
                UserData.EatePoliceMaxCount = PlayerPrefs.GetInt(PrefsData.Skin15);
                UserData.KillMaxCount = PlayerPrefs.GetInt(PrefsData.Skin16);
                //解锁皮肤 ;
                LoadSkins();
                //设置 ;
                UserData.setting.ShockOpen = PlayerPrefs.GetInt("ShockOpen", 1);
                UserData.setting.GraphicLevel = PlayerPrefs.GetInt("GraphicLevel", 3);
                UserData.GameModel = PlayerPrefs.GetInt(PrefsData.GameModel, 1);

                // Once this string exists, later loads take the JSON branch, so the migration runs
                // only while no stored data exists.
                PlayerPrefs.SetString("HoleUserData", JsonUtility.ToJson(UserData));
            }
        }

        /// <summary>
        /// Starts at 7 because the UserData constructor already holds skins 0 to 6. Passing false
        /// adds skins that legacy records already satisfy without marking them as new. AddNewSkin
        /// skips ids already present.
        /// </summary>
        private static void LoadSkins()
        {
            for (int i = 7; i < ConfigMgr.SkinConfig.Count; i++)
            {
                if (IsUnlock(i))
                {
                    UserData.AddNewSkin(i, false);
                }
            }
        }

        //set玩家历史最高数据
        public static void SetEateMaxCount(BasePlayerInfo info)
        {
            // Records are kept only in mode 1; other modes leave them unchanged.
            if (CommonData.GameMode == 1)
            {
                if (UserData.KillMaxCount < info.KillCount)
                {
                    UserData.KillMaxCount = info.KillCount;
                }

                if (UserData.EateCarMaxCount < info.CarCount)
                {
                    UserData.EateCarMaxCount = info.CarCount;
                }

                if (UserData.EateLouMaxCount < info.LouCount)
                {
                    UserData.EateLouMaxCount = info.LouCount;
                }

                if (UserData.EatePeopleMaxCount < info.PeopleCount)
                {
                    UserData.EatePeopleMaxCount = info.PeopleCount;
                }

                if (UserData.EatePoliceMaxCount < info.PoliceCount)
                {
                    UserData.EatePoliceMaxCount = info.PoliceCount;
                }
            }
        }

        public static void UnLockNewSkinAndNotice()
        {
            //刷新皮肤解锁 ;
            for (int i = 0; i < ConfigMgr.SkinConfig.Count; i++)
            {
                // Skins 0 to 6 are already in the list, and ids without a case in IsUnlock return
                // false, so only newly met thresholds fire "Skin_Unlock" with the id.
                if (IsUnlock(i) && UserData.GetSkin(i) == null)
                {
                    UserData.AddNewSkin(i, true);
                    KEngine.EventControl.Dispatch(KEngine.UnitySingleton<KEngine.UI.UiManager>.Instance, "Skin_Unlock",
                        i);
                }
            }
        }

        /// <summary>
        /// 检测皮肤是否解锁    
        /// </summary>
        /// <returns></returns>
        public static bool IsUnlock(int skinId)
        {
            //配置格式<'皮肤#id',['','','','','设置的指标数据','广告类型 null/1：视频/2显示']>
            if (!ConfigMgr.SkinConfig.ContainsKey(skinId.ToString()))
            {
                // A skin id missing from the config is never unlocked.
                return false;
            }
            //指标
            int index = int.Parse(ConfigMgr.SkinConfig[skinId.ToString()][4]);
            // The threshold is the fifth config field, parsed as an int. Each id from 7 to 16
            // compares a different UserData value against it, and any other id falls through to
            // false.
            switch (skinId)
            {
                case 7: //7天
                    // Only this case is strict: with a threshold of 7, a count of 7 fails and 8
                    // unlocks.
                    if (UserData.LoignCount > index)
                    {
                        return true;
                    }
                    break;
                case 8: //8天
                    if (UserData.LoignCount >= index)
                    {
                        return true;
                    }
                    break;
                case 9: //9级
                    if (UserData.Level >= index)
                    {
                        return true;
                    }
                    break;
                case 10: //15级
                    if (UserData.Level >= index)
                    {
                        return true;
                    }
                    break;
                case 11: //11万
                    if (UserData.MaxScore >= index)
                    {
                        return true;
                    }
                    break;
                case 12: //吃掉9个楼房
                    if (UserData.EateLouMaxCount >= index)
                    {
                        return true;
                    }
                    break;
                case 13: //12辆车
                    if (UserData.EateCarMaxCount >= index)
                    {
                        return true;
                    }
                    break;
                case 14: //10个人
                    if (UserData.EatePeopleMaxCount >= index)
                    {
                        return true;
                    }
                    break;
                case 15: //7个警察
                    if (UserData.EatePoliceMaxCount >= index)
                    {
                        return true;
                    }
                    break;
                case 16: //吃掉选手+机器人 = 16个
                    if (UserData.KillMaxCount >= index)
                    {
                        return true;
                    }
                    break;
            }


            return false;
        }
    }


    [Serializable] //序列化，即把对象转化为一个字符串
    public class UserData //用户数据
    {
        //玩家名字
        public string UserName = string.Empty;
        //玩家等级
        public int Level = 1;
        //玩家当前经验值
        public int CurExp;
        //当前皮肤;
        public int CurSkin;
        //最高分数;

        public int MaxScore;
        //解锁皮肤
		public List<UserSkin> SkinList;
		//游戏模式
		public int GameModel = 1;
		//最近登陆时间
		public int LoignTime;
		//登陆天数
		public int LoignCount;

		//最大击杀数
		public int KillMaxCount;
		//不同类型吃掉最大个数
		//楼房
		public int EateLouMaxCount;
		//汽车
		public int EateCarMaxCount;
		//人
		public int EatePeopleMaxCount;
		//警察
		public int EatePoliceMaxCount;
		//配置
		public UserSetting setting;
		
		public UserData()
		{
			// Every new UserData starts with skins 0 to 6 owned and default settings.
			this.SkinList = new List<UserSkin>
			{
				new UserSkin(){SkinId=0,NewUnlock = false},
				new UserSkin(){SkinId=1,NewUnlock = false},
				new UserSkin(){SkinId=2,NewUnlock = false},
				new UserSkin(){SkinId=3,NewUnlock = false},
				new UserSkin(){SkinId=4,NewUnlock = false},
				new UserSkin(){SkinId=5,NewUnlock = false},
				new UserSkin(){SkinId=6,NewUnlock = false},
			};
			setting = new UserSetting();
		}

		public void SetMaxScore(int score)
		{
			// Only a higher score replaces the record.
			if (MaxScore < score)
			{
				MaxScore = score;
			}
		}

        //解锁新皮肤
        public void AddNewSkin(int id, bool state)
        {
            // Adding an id that is already owned does nothing.
            if (GetSkin(id) != null)
                return;
            KEngine.Log.Debug("AddNewSkin: " + id);
            UserSkin newSkin = new UserSkin()
            {
                SkinId = id,
                NewUnlock = state
            };
            SkinList.Add(newSkin);
        }

        //获取某皮肤数据
        public UserSkin GetSkin(int id)
        {
            // Linear search returning the first match, or null when the id is not owned.
            foreach (var skin in SkinList)
            {
                if (skin.SkinId == id)
                {
                    return skin;
                }
            }

            return null;
        }
    }

    [Serializable]
    public class UserSkin
    {
        public int SkinId;
        /// <summary>
        /// True when added by UnLockNewSkinAndNotice; false for default and migrated skins.
        /// </summary>
        public bool NewUnlock;
    }

    [Serializable]
    public class UserSetting
    {
        //震动
        public int ShockOpen = 1;
        //画质
        public int GraphicLevel = 3;
    }
}
