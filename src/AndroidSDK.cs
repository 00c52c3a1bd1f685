/*
 * Implements ISDK on Android by forwarding each call as a static Java method call on a native SDK
 * class, passing the ad scene name through unchanged. The static constructor caches the Unity
 * player class and its current activity. That activity object is passed only to getMetaData.
 */
using UnityEngine;
public class AndroidSDK : ISDK
{
	public static AndroidJavaObject sJavaObject;
	public static AndroidJavaClass sJavaClass;
	private AndroidJavaClass mSoulSDKClass;

	static AndroidSDK()
	{
		sJavaClass = new AndroidJavaClass( "com.unity3d.player.UnityPlayer" );
		sJavaObject = sJavaClass.GetStatic<AndroidJavaObject>( "currentActivity" );
	}

	public AndroidSDK ()
	{
		mSoulSDKClass = new AndroidJavaClass ("com.soulgame.SoulSdk");
	}

	public void ShowAdsScene(string name)
	{
		mSoulSDKClass.CallStatic ("showAdsWithScene", name);
	}

	public int GetAdsConfig()
	{
		return mSoulSDKClass.CallStatic<int> ("getAdsServerConfig");
	}

	public bool IsShowAds(string name)
	{
		return mSoulSDKClass.CallStatic<bool>("isAdsReady", name);
	}

	public void hideWithScene(string name)
	{
		mSoulSDKClass.CallStatic ("hideWithScene", name);
	}

	public bool hasNotchInScreen ()
	{
		Debug.Log("android has not in screen");
		return mSoulSDKClass.CallStatic<bool>( "hasNotchInScreen" );
	}


	/// <summary>
	/// 震动传入ms
	/// </summary>
	/// <param name="time">Time.</param>
	public void vibrate (int time)
	{
		Debug.Log ("vibrate "+time);
		// The duration is sent as a string, so 30 becomes "30".
		mSoulSDKClass.CallStatic ("vibrate",time+"");
	}
	public string GetMetaValue (string name)
	{
		return mSoulSDKClass.CallStatic<string> ( "getMetaData" ,  sJavaObject ,name );
	}
}
