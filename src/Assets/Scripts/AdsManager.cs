/*
 * Loads a bottom banner through Google Mobile Ads at start, and shows a Unity Ads ad on some
 * replays, as counted by ShowAdsBeforeRePlay.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using GoogleMobileAds.Api;

public class AdsManager : MonoBehaviour
{
	[SerializeField]
	int m_ads_counting = 5;

	private void Start()
	{
		CreateAdsBanner();
	}

	public void CreateAdsBanner()
	{
		string id = "YOUR_AD_UNIT_ID";
		BannerView bannerView = new BannerView(id, AdSize.SmartBanner, AdPosition.Bottom);
		bannerView.LoadAd(createAdRequest());
	}

	private AdRequest createAdRequest()
	{ 
		return new AdRequest.Builder()
			.AddTestDevice(AdRequest.TestDeviceSimulator)
				.AddTestDevice("0123456789ABCDEF0123456789ABCDEF")
				.Build();
	}

	public bool ShowAdsBeforeRePlay()
	{ 
		// An ad shows once the count drops below zero. Starting at 5, the sixth call shows one and
		// resets the count to 3, so each fourth call after that shows one.
		m_ads_counting --;
		if (m_ads_counting < 0)
		{
			m_ads_counting = 3;
			ShowAds();
			return true;
		}
		return false;
	}

	void ShowAds()
	{
		Advertisement.Show ();
	}
}
