// Stand-in for the maker's HelperManager SDK (analytics, banner and interstitial ads): prints what it would send or show.
using System;
using System.Globalization;
using UnityEngine;

public class HelperManager : MonoBehaviour
{
	private const string INSTALL_DATE_KEY = "HelperManager.InstallDate";
	private const string VIEW_AD_COUNT_KEY = "HelperManager.ViewADCount";

	private static HelperManager instance;
	public static HelperManager Instance
	{
		get
		{
			if (instance == null)
			{
				GameObject go = new GameObject("HelperManager");
				DontDestroyOnLoad(go);
				instance = go.AddComponent<HelperManager>();
			}
			return instance;
		}
	}

	private bool isEnterLobbyFirst = true;
	private bool bannerTop;
	private bool bannerTop2;

	// Keeps the install date if none is kept yet
	public void InitHelper()
	{
		if (PlayerPrefs.GetString(INSTALL_DATE_KEY, "") == "")
			PlayerPrefs.SetString(INSTALL_DATE_KEY, DateTime.Now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
	}

	public int GetPassedDaysSinceAppInstall()
	{
		DateTime installDate;
		if (!DateTime.TryParseExact(PlayerPrefs.GetString(INSTALL_DATE_KEY, ""), "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out installDate))
			return 0;
		return (int)(DateTime.Now.Date - installDate).TotalDays;
	}

	public bool IsEnterLobbyFirst() { return isEnterLobbyFirst; }
	public void SetEnterLobbyFirst(bool value) { isEnterLobbyFirst = value; }

	public void LogEvent(string eventName, string paramName = null, object paramValue = null)
	{
		Engine.Print(paramName == null ? "LogEvent " + eventName : string.Format("LogEvent {0} {1}={2}", eventName, paramName, paramValue));
	}

	public void AppsFlyerLogEvent(string eventName, string eventValue)
	{
		Engine.Print(("AppsFlyerLogEvent " + eventName + " " + eventValue).TrimEnd());
	}

	public void AddViewADCount()
	{
		PlayerPrefs.SetInt(VIEW_AD_COUNT_KEY, PlayerPrefs.GetInt(VIEW_AD_COUNT_KEY, 0) + 1);
	}

	// Banners print only when they would appear or go
	public void ShowBannerAdsTop() { SetBanner(ref bannerTop, true, "top"); }
	public void HideBannerAdsTop() { SetBanner(ref bannerTop, false, "top"); }
	public void ShowBannerAdsTop2() { SetBanner(ref bannerTop2, true, "top2"); }
	public void HideBannerAdsTop2() { SetBanner(ref bannerTop2, false, "top2"); }

	private void SetBanner(ref bool shown, bool show, string place)
	{
		if (shown == show)
			return;
		shown = show;
		Engine.Print(string.Format("banner ad {0} {1}", place, show ? "shown" : "hidden"));
	}

	public void ShowInterstitialAds() { Engine.Print("interstitial ad shown"); }
	public void ShowInterAdsByStageFail(int stageNumber) { Engine.Print(string.Format("interstitial ad shown (stage {0} failed)", stageNumber)); }
	public void ShowInterAdsByStageSucc(int stageNumber) { Engine.Print(string.Format("interstitial ad shown (stage {0} cleared)", stageNumber)); }
}
