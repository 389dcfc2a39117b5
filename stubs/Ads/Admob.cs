// Stand-in for the AdMob plug-in (AdmobAd, AdmobAdAgent): banners and interstitials load at once and are printed when shown,
// or fail to load where NoFill is set.
using System;
using UnityEngine;

public class AdmobAd
{
	public enum BannerAdType
	{
		SmartBanner
	}

	public enum AdLayout
	{
		TOP_CENTER,
		BOTTOM_CENTER
	}

	static readonly AdmobAd instance = new AdmobAd();

	// Non-AdMob: the player's no-fill option; every load then fails.
	public static bool NoFill;

	public static AdmobAd Instance()
	{
		return instance;
	}

	public void LoadBannerAd(BannerAdType type, AdLayout layout, bool testing)
	{
		if (NoFill) AdmobAdAgent.OnFailedToReceiveAd?.Invoke("No fill: no banner to show");
		else AdmobAdAgent.OnReceiveAd?.Invoke();
	}

	public void RepositionBannerAd(AdLayout layout)
	{
	}

	public void ShowBannerAd()
	{
		Debug.Log("AdMob banner shown");
	}

	public void HideBannerAd()
	{
		Debug.Log("AdMob banner hidden");
	}

	public void LoadInterstitialAd(bool testing)
	{
		if (NoFill) AdmobAdAgent.OnFailedToReceiveAdInterstitial?.Invoke("No fill: no interstitial to show");
		else AdmobAdAgent.OnReceiveAdInterstitial?.Invoke();
	}

	public void ShowInterstitialAd()
	{
		Debug.Log("AdMob interstitial shown");
		AdmobAdAgent.OnDismissScreenInterstitial?.Invoke();
	}
}

// The ad events, raised within the AdmobAd call that causes them.
public static class AdmobAdAgent
{
	public static Action OnReceiveAd;
	public static Action<string> OnFailedToReceiveAd;
	public static Action OnReceiveAdInterstitial;
	public static Action<string> OnFailedToReceiveAdInterstitial;
	public static Action OnDismissScreenInterstitial;
}
