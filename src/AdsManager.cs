/*
 * Decides whether each ad placement may be shown and forwards show, hide and readiness calls to
 * SDKManager using the item's Name. GetAdsType must run before ShowAds, because adsType starts at
 * None and ShowAds then returns without showing anything. A completed remove-ads video, reported
 * through AdsCallback, stores today's short date string in PlayerPrefs. The constructor compares
 * that string with today, so ads stay suppressed until the date string changes. AdsCallback also
 * dispatches an "AdsDone" event carrying the ad name, for every ad.
 */
using KEngine;
using System;
using UnityEngine;

public class AdsBackInfo
{
	public string senceName;
	public string adsType;
}
public enum AdsShowType
{
	Banner,
	Inter,
	Video,
}
public class AdsItem
{
	public string Name;
	public int NormalCoolTime;
	public int NormalDayNum;
	public int CrazyCoolTime;
	public int CrazyDayNum;
	public AdsShowType ShowType;
}
public class AdsManager : Singleton<AdsManager>
{
	private const string NextDayAdsKey = "AdsManager.IsGetNextDay";
	// Get the Key while ads successed and date is today. 
	private const string RemoveAdsKey = "AdsManager.RemoveAdsOneDay";
	// ADs Config
	private AdsType adsType = AdsType.None;
	// ADs Key
	public const string ADS_jixuyouxi = "jixuyouxi";
	public const string ADS_banner = "holebanner";
	public const string ADS_get_skin = "mingripifu";
	public const string ADS_remove_ads_one_day = "qugaunggao";
	//激励继续游戏
	public AdsItem jixuyouxi = new AdsItem()
	{
		Name = ADS_jixuyouxi,
		ShowType = AdsShowType.Inter,
	};
	//游戏界面
	public AdsItem bannerAds = new AdsItem()
	{
		Name = ADS_banner,
		ShowType = AdsShowType.Banner,
	};
	public AdsItem getSkinAds = new AdsItem()
	{
		Name = ADS_get_skin,
		ShowType = AdsShowType.Video,
	};
	//去广告
	public AdsItem removeAdsAds = new AdsItem()
	{
		Name = ADS_remove_ads_one_day,
		ShowType = AdsShowType.Video,
	};
	//Status
	private bool firstShowBanner = false;
	private bool isRemoveAds = false;
	//Get Remove Ads Status
	public AdsManager()
	{
		// Suppression holds only while the stored string equals today's. A value saved on an
		// earlier day no longer matches, and a missing key gives string.Empty, which never
		// matches.
		string result = PlayerPrefs.GetString(RemoveAdsKey, string.Empty);
		string today = GetToday();
		isRemoveAds = result == today;
	}
	private string GetToday()
	{
		// The "d" format is the culture's short date pattern, so the stored value is only
		// comparable under the same culture.
		return DateTime.Now.ToString("d");
	}
	//Get Config From Server
	public void GetAdsType()
	{
		int result = Singleton<SDKManager>.Instance.GetAdsConfig();
		// Only 0, 1 and 2 are cast to AdsType. Any other value, such as -1 or 3, yields None,
		// which blocks ShowAds and makes both button properties false.
		if (result >= 0 && result < 3)
			adsType = (AdsType)result;
		else
			adsType = AdsType.None;
	}
	//Show ADs
	public void ShowAds(AdsItem ads)
	{
		if (AdsType.None == adsType)
			return;
		if (isRemoveAds)
			return;
		if (ads == bannerAds)
		{
			// The first banner request after construction only sets the flag and is swallowed.
			// Every later banner request reaches the SDK.
			if (!firstShowBanner)
			{
				firstShowBanner = true;
				return;
			}
		}
		Singleton<SDKManager>.Instance.ShowAdsScene(ads.Name);
	}
	//Ads Callback
	public void AdsCallback(string name, string type)
	{
		// Only the remove-ads item turns on suppression. Every other name just dispatches the
		// event.
		if (name == removeAdsAds.Name)
		{
			isRemoveAds = true;
			PlayerPrefs.SetString(RemoveAdsKey, GetToday());
		}
		KEngine.EventControl.Dispatch(this,"AdsDone",name);
	}
	// ADs is ready
	public bool AdsReady(AdsItem ads)
	{
		return Singleton<SDKManager>.Instance.IsShowAds(ads.Name);
	}
	//Hide Ads
	public void HideAds(AdsItem ads)
	{
		Singleton<SDKManager>.Instance.hideWithScene(ads.Name);
	}
	public bool IsRemoveAdsToday
	{
		get
		{
			return isRemoveAds;
		}
	}


	public bool CanShowGetSkinBtn
	{
		get
		{
			// The button needs both a non-None server mode and the SDK reporting this video as
			// ready.
			return AdsType.None != adsType && AdsReady(getSkinAds);
		}
	}

	public bool CanShowRemoveAdsBtn
	{
		get
		{
			return !isRemoveAds && AdsType.None != adsType && AdsReady(removeAdsAds);
		}
	}
}
