// Stand-in for the ad and social (rating) services: no network, the calls are counted.
using UnityEngine;

public class AdManager
{
	static AdManager _instance;
	public bool isNativeAd;
	public int timeBannerCount;

	static AdManager()
	{
		EngineHost.Cleared += () => _instance = null;
	}

	public static AdManager Instance { get { return _instance ?? (_instance = new AdManager()); } }

	public void ShowTimeBanner() { timeBannerCount++; }
}

public class SocialManager
{
	static SocialManager _instance;
	public int ratePopCount;

	static SocialManager()
	{
		EngineHost.Cleared += () => _instance = null;
	}

	public static SocialManager Instance { get { return _instance ?? (_instance = new SocialManager()); } }

	public void RatePop() { ratePopCount++; }
}
