using KEngine;
using UnityEngine;

/// <summary>
/// Receives the Java side's UnitySendMessage("AdsReceiver", "OnAdsResult", json).
/// </summary>
public class AdsReceiver : UnitySingleton<AdsReceiver>
{
	public void OnAdsResult(string json)
	{
		AdsBackInfo info = JsonUtility.FromJson<AdsBackInfo>(json);
		Singleton<AdsManager>.Instance.AdsCallback(info.senceName, info.adsType);
	}
}
