using KEngine;

/// <summary>
/// The game's entry to the platform SDK.
/// </summary>
public class SDKManager : Singleton<SDKManager>
{
	private ISDK sdk = new AndroidSDK();

	public int GetAdsConfig()
	{
		return sdk.GetAdsConfig();
	}

	public void ShowAdsScene(string name)
	{
		// The SDK answers on the AdsReceiver object, so it must exist before the ad shows.
		_ = UnitySingleton<AdsReceiver>.Instance;
		sdk.ShowAdsScene(name);
	}

	public bool IsShowAds(string name)
	{
		return sdk.IsShowAds(name);
	}

	public void hideWithScene(string name)
	{
		sdk.hideWithScene(name);
	}

	public bool HasNotchInScreen()
	{
		return sdk.hasNotchInScreen();
	}

	public string GetChannelName()
	{
		return sdk.GetMetaValue("CHANNEL");
	}

	public void Vibrate(int ms)
	{
		sdk.vibrate(ms);
	}

	// The SDK has no call for match results, so they are only logged.
	public void EventResult(string level, string rank)
	{
		Log.Info("EventResult level:" + level + " rank:" + rank);
	}
}
