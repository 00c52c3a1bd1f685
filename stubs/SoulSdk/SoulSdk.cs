// Stands in for the Java ad and device SDK class com.soulgame.SoulSdk; tests may change the answers.
using System.Collections.Generic;
using com.unity3d.player;
using UnityEngine;

namespace com.soulgame
{
    public static class SoulSdk
    {
        public static int adsServerConfig = 1;
        public static bool adsReady = true;
        public static bool notchInScreen;
        public static Dictionary<string, string> metaData = new Dictionary<string, string>();

        public static int getAdsServerConfig() => adsServerConfig;
        public static bool isAdsReady(string scene) => adsReady;
        public static bool hasNotchInScreen() => notchInScreen;
        public static string getMetaData(object activity, string name) => metaData.TryGetValue(name, out var v) ? v : "";
        public static void hideWithScene(string scene) => Debug.Log("SoulSdk: hide ad " + scene);
        public static void vibrate(string ms) => Debug.Log("SoulSdk: vibrate " + ms + " ms");

        public static void showAdsWithScene(string scene)
        {
            Debug.Log("SoulSdk: show ad " + scene);
            UnityPlayer.UnitySendMessage("AdsReceiver", "OnAdsResult", "{\"senceName\":\"" + scene + "\",\"adsType\":\"finish\"}");
        }
    }
}
