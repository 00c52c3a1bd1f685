/*
 * Holds game-wide tuning constants and shared static state for the BlackHole game. CommonData
 * keeps the current mode, a game-over flag and timing, speed and distance values. LayerMgr lists
 * Unity layer indices, and PrefsData lists PlayerPrefs key names.
 */
namespace BlackHole
{

    public class CommonData
    {
        /// <summary>
        /// Stays 0 until SetGameMode runs. HoleDataMgr.SetEateMaxCount records counts only when
        /// this is 1.
        /// </summary>
        public static int GameMode { get; private set; }
        /// <summary>
        /// Public field, so it can be set directly as well as through SetGameOver.
        /// </summary>
        public static bool GameOver;

        //最低移动速度
        public const float MinMoveSpeed = 10f;
        //吃掉别的增加的速度
        public const float AddMoveSpeed = 0.5f;
        //复活倒计时
        public const float ResurrectionTime = 5;
        //游戏结束时间
        public const float GameEndDownTime = 120;
        //生存模式游戏结束时间
        public const float SurvivalModeEndDownTime = 15f;
        //可以吃的距离
        public const float EateDistance = 80f;
        //地图边界
        public const float BoundaryDistance = 124.5f;
        //球形地图边界
        public const float SphereBoundary = 206f;
        //玩家行为限制时间
        public const float ActionLimitTime = 2f;
        //场景名称
        public static string SceneName = string.Empty;

        public static void SetGameMode(int mode)
        {
            GameMode = mode;
        }

        public static void SetGameOver(bool value)
        {
            GameOver = value;
        }
    }

    public class LayerMgr
    {
        public const int Default = 0;
        /// <summary>
        /// SceneTools.SetBuildingAttribute puts configured buildings on this layer.
        /// </summary>
        public const int Building = 8;
        public const int Trigger = 9;
        public const int Player = 10;
        public const int Robot = 11;
    }

    public class PrefsData
    {
        public const string LoginData = "LoginData";
        public const string PlayerLevel = "PlayerLevel";
        public const string LoginCount = "LoginCount";
        public const string MaxScore = "MaxScore";
        /// <summary>
        /// The Skin12 to Skin16 keys hold the older per-type record counts. HoleDataMgr copies them
        /// into UserData when it migrates legacy data.
        /// </summary>
        public const string Skin12 = "Skin12";
        public const string Skin13 = "Skin13";
        public const string Skin14 = "Skin14";
        public const string Skin15 = "Skin15";
        public const string Skin16 = "Skin16";

        public const string GameModel = "GameModel";
    }
}
