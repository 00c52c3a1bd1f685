// Stands in for the Android player's Java class com.unity3d.player.UnityPlayer.
using UnityEngine;

namespace com.unity3d.player
{
    public static class UnityPlayer
    {
        public static object currentActivity = new object();

        // Delivered at the start of the next frame, as a message from native code.
        public static void UnitySendMessage(string gameObjectName, string methodName, string message)
            => EngineHost.Post(() => GameObject.Find(gameObjectName)?.SendMessage(methodName, message));
    }
}
