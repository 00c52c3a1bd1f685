/*
 * Bootstraps the game once in Awake. It loads config and player data, caps the frame rate at 60
 * and initialises the UI for a 720x1280 reference resolution. It then initialises the scene
 * manager, fetches the ad mode and shows the menu and tips panels. Player data is saved on quit
 * and whenever the app pauses.
 */
using UnityEngine;
using KEngine;
using KEngine.UI;

namespace BlackHole
{
    //游戏启动入口
    public class GameStart : MonoBehaviour
    {
        void Awake()
        {
            // Kept across scene loads so that OnApplicationQuit can save the player data.
            DontDestroyOnLoad(gameObject);
            // ConfigMgr must be ready before HoleDataMgr.Init, because skin unlocking reads
            // ConfigMgr.SkinConfig.
            ConfigMgr.Init();
            HoleDataMgr.Init();
            Application.targetFrameRate = 60;
            UnitySingleton<UiManager>.Instance.Init(new Vector2(720f, 1280f));
            UnitySingleton<SceneMgr>.Instance.Init();
            Singleton<AdsManager>.Instance.GetAdsType();
            PanelRoot.WinPanel.NewChildPanel<UiMenuPanel>("UI/UiMenu/UiMenuPanel", LoadType.Resources).Show();
            PanelRoot.TipsPanel.NewChildPanel<UiTipsPanel>("UiTipsPanel", LoadType.Resources).Show();
        }

        void OnApplicationQuit()
        {
            HoleDataMgr.Save();
        }

        void OnApplicationPause(bool paused)
        {
            if (paused) HoleDataMgr.Save();
        }
    }
}
