// Stand-in for the Reign ads plug-in: no ad network here. Creating an ad keeps its desc and
// reports success; caching an interstitial reports Refreshed; showing prints what would show.
using System;
using UnityEngine;

namespace Reign
{
	public enum InterstitialAdAPIs
	{
		AdMob
	}

	public enum InterstitialAdEvents
	{
		Refreshed,
		ErrorOccurred
	}

	public enum AdAPIs
	{
		AdMobAdvanced
	}

	public enum AdGravity
	{
		BottomCenter
	}

	public enum iOS_AdMob_AdSize
	{
		iPhone320x50
	}

	public enum Android_AdMob_AdSize
	{
		Normal320x50
	}

	public enum AdEvents
	{
		Refreshed,
		Clicked,
		ErrorOccurred
	}

	public class InterstitialAdDesc
	{
		public bool Testing;
		public Action<InterstitialAdEvents, string> EventCallback;
		public InterstitialAdAPIs iOS_AdAPI, Android_AdAPI;
		public string iOS_AdMob_UnitID, Android_AdMob_UnitID;
	}

	public class InterstitialAd
	{
		internal InterstitialAdDesc desc;

		public void Cache()
		{
			desc.EventCallback(InterstitialAdEvents.Refreshed, "cached");
		}

		/// <summary>
		/// The game runs as its Android build here, so the Android unit is the one shown.
		/// </summary>
		public void Show()
		{
			Debug.Log("Interstitial ad shows: " + desc.Android_AdMob_UnitID);
		}
	}

	public static class InterstitialAdManager
	{
		public static InterstitialAd CreateAd(InterstitialAdDesc desc, Action<bool> createdCallback)
		{
			InterstitialAd ad = new InterstitialAd { desc = desc };
			createdCallback(true);
			return ad;
		}
	}

	public class AdDesc
	{
		public bool Testing, Visible;
		public Action<AdEvents, string> EventCallback;
		public AdAPIs Android_AdAPI;
		public string iOS_AdMob_UnitID, Android_AdMob_UnitID;
		public AdGravity iOS_AdMob_AdGravity, Android_AdMob_AdGravity;
		public iOS_AdMob_AdSize iOS_AdMob_AdSize;
		public Android_AdMob_AdSize Android_AdMob_AdSize;
	}

	public class Ad
	{
		internal AdDesc desc;
	}

	public static class AdManager
	{
		public static Ad CreateAd(AdDesc desc, Action<bool> createdCallback)
		{
			Ad ad = new Ad { desc = desc };
			createdCallback(true);
			if (desc.Visible)
				Debug.Log("Banner ad shows: " + desc.Android_AdMob_UnitID + " at " + desc.Android_AdMob_AdGravity);
			return ad;
		}
	}
}
