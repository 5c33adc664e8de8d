using UnityEngine;
using Reign;

/// <summary>
/// Both ads are static, so creating a second ad from any instance replaces the one all instances
/// share.
/// </summary>
public class Ads : MonoBehaviour {
	/// <summary>
	/// The interstitial ad.
	/// </summary>
	static InterstitialAd interstitialAd;
	/// <summary>
	/// The banner ad.
	/// </summary>
	static Ad bannerAd;
	/// <summary>
	/// The status of the ad.
	/// </summary>
	string adStatus;
	/// <summary>
	/// The type of the ad.
	/// </summary>
	string adType;
	/// <summary>
	/// Create the interstitial ad.
	/// </summary>
	/// <param name="androidID">Android I.</param>
	/// <param name="iosID">Ios I.</param>
	/// <param name="testing">Testing.</param>
	public void createInterstitialAd(string androidID, string iosID, bool testing)
	{
		this.adType = "Interstitial";
		interstitialAd = InterstitialAdManager.CreateAd(new InterstitialAdDesc()
		{
			Testing = testing,
			EventCallback = eventInterstitialCallback,
			iOS_AdAPI = InterstitialAdAPIs.AdMob,
			iOS_AdMob_UnitID = iosID,
			Android_AdAPI = InterstitialAdAPIs.AdMob,
			Android_AdMob_UnitID = androidID
		}, createdInterstitialCallback);
	}
	
	/// <summary>
	/// Raises the created interstitial callback event.
	/// </summary>
	/// <param name="succeeded">If set to <c>true</c> succeeded.</param>
	void createdInterstitialCallback(bool succeeded)
	{
		if (!succeeded)
		{
			Debug.LogError("Failed to create InterstitialAd!");
		}
	}
	
	/// <summary>
	/// Raises the event interstitial callback event.
	/// </summary>
	/// <param name="adEvent">Ad event.</param>
	/// <param name="eventMessage">Event message.</param>
	void eventInterstitialCallback(InterstitialAdEvents adEvent, string eventMessage)
	{
		// Show runs only on Refreshed, so an interstitial appears after caching finishes, never
		// directly from showInterstitialAd.
		if(adEvent == InterstitialAdEvents.ErrorOccurred)
			Debug.LogError (eventMessage);
		else if(adEvent == InterstitialAdEvents.Refreshed) 
			interstitialAd.Show();
	}
	
	/// <summary>
	/// Shows the interstitial ad.
	/// </summary>
	public void showInterstitialAd()
	{
		// Only caches; the ad is shown later from the Refreshed event, and nothing happens if
		// createBannerAd was the last call made.
		if(interstitialAd != null && this.adType == "Interstitial")
				interstitialAd.Cache();
	}

	/// <summary>
	/// Creates the banner ad.
	/// </summary>
	/// <param name="androidID">Android I.</param>
	/// <param name="iosID">Ios I.</param>
	/// <param name="testing">Testing.</param>
	/// <param name="visible">Visible.</param>
	public void createBannerAd(string androidID, string iosID, bool testing, bool visible)
	{
		this.adStatus = "none";
		this.adType = "Banner";

        AdDesc desc = new AdDesc();
        desc.Testing = testing;
        desc.Visible = visible;
        desc.EventCallback = adBannerEvent;
        // The Android request uses AdMobAdvanced while iOS keeps the default API; both are placed
        // bottom-center at 320x50.
        desc.Android_AdAPI = AdAPIs.AdMobAdvanced;
        desc.iOS_AdMob_UnitID = iosID;
        desc.iOS_AdMob_AdGravity = AdGravity.BottomCenter;
        desc.iOS_AdMob_AdSize = iOS_AdMob_AdSize.iPhone320x50;
        desc.Android_AdMob_UnitID = androidID;
        desc.Android_AdMob_AdGravity = AdGravity.BottomCenter;
        desc.Android_AdMob_AdSize = Android_AdMob_AdSize.Normal320x50;

        bannerAd = AdManager.CreateAd(desc, adBannerCreatedCallback);
	}
	
	/// <summary>
	/// Raises the ad created callback event.
	/// </summary>
	/// <param name="succeeded">If set to <c>true</c> succeeded.</param>
	void adBannerCreatedCallback(bool succeeded)
	{
		// Failure is only recorded in adStatus, with no log and no retry.
		this.adStatus = ((succeeded) ? "Ads Succeded" : "Ads Failed");
	}
	
	/// <summary>
	/// Raises the banner ad event event.
	/// </summary>
	/// <param name="adEvent">Ad event.</param>
	/// <param name="eventMessage">Event message.</param>
	void adBannerEvent(AdEvents adEvent, string eventMessage)
	{
		if (adEvent == AdEvents.Refreshed)    //if an ad is updated
		{
			this.adStatus = "Refreshed";
		}
		else if (adEvent == AdEvents.Clicked) //if an ad get clicked
		{
			this.adStatus = "Clicked";
		}
		else if (adEvent == AdEvents.ErrorOccurred)  //if something fails
		{
			this.adStatus = "Error: " + eventMessage;
		}
	}
}
