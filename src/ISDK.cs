/// <summary>
/// The platform SDK calls the game makes; AndroidSDK forwards them to the Java side.
/// </summary>
public interface ISDK
{
	void ShowAdsScene(string name);
	int GetAdsConfig();
	bool IsShowAds(string name);
	void hideWithScene(string name);
	bool hasNotchInScreen();
	void vibrate(int time);
	string GetMetaValue(string name);
}
