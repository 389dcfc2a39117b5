// Builds the Intro scene: the loader that opens MAINtest and the Ads object that lives on into it.
using UnityEngine;
using HAS;
using static Build;

static class IntroScene
{
	public static void Build()
	{
		GameLoader loader = Add<GameLoader>("GameLoader");
		loader.UI_Whirl = Sprite("UI_Whirl", loader.gameObject, "whirl");
		loader.m_Ad = Ads();
	}

	// AdMob's banner and interstitial and the in-house banner; AdManager keeps itself across scenes.
	public static AdManager Ads()
	{
		AdManager ad = Add<AdManager>("Ads");
		ad.m_IAS = ad.gameObject.AddComponent<IAS>();
		ad.m_LocalAd = Add<LocalAdBH>("LocalAd", ad.gameObject, false);
		ad.m_LocalAd.b_StartOnTopPos = true;
		ad.str_AndroidPkgName = "com.fog.bedazzled";
		ad.b_Amazon = MainScene.Amazon;
		ad.b_NeedsBanner = true;
		ad.b_NeedsInterstitial = true;
		ad.b_NeedsLocalAd = true;
		return ad;
	}
}
