/*
 * Acts as a scene-persistent singleton that sets up Facebook through FacebookManager, creates one
 * ad component per createAd call and routes outbound links by platform. Init must run with the UI
 * assets first, because connectToFacebook writes into the Facebook UI properties it receives. The
 * platform is fixed in a field, and each branch below reads it.
 */
using UnityEngine;
using Dalvera.Facebook;

public class GameManager : MonoBehaviour
{
	private GUIStyle _buttonStyle;

	private Texture2D _appstore, _playStore, _facebookStore;
	
	public FacebookManager fbManager;
	private FacebookUIProperties _fbUiProperties;
	
	private string _siteURL = "http://studio.example/";
	private string _facebookURL = "https://www.facebook.com/examplestudio";
	private string _twitterURL = "https://twitter.com/examplestudio";
	private string _playstoreURL = "https://play.google.com/store/apps/details?id=com.examplestudio.game";
	private string _appstoreURL = "https://itunes.apple.com/us/app/example-game/id000000000";
	private string _fbCanvasURL = "https://apps.facebook.com/example_game";
	private string _fbAppID = "YOUR_FACEBOOK_APP_ID";
	private string _fbAppName = "com.examplestudio.game";
	private string _fbIosAppID = "YOUR_IOS_APP_ID";
	private string _fbScopes = "user_friends,publish_actions";

	private string _androidBannerID = "YOUR_ANDROID_BANNER_AD_UNIT_ID";
	private string _androidInterstitialID = "YOUR_ANDROID_INTERSTITIAL_AD_UNIT_ID";
	private string _iosBannerID = "YOUR_IOS_BANNER_AD_UNIT_ID";
	private string _iosInterstitialID = "YOUR_IOS_INTERSTITIAL_AD_UNIT_ID";

	/// <summary>
	/// Passed only when creating a banner ad.
	/// </summary>
	private bool _AdsEnabled = true;
	private bool _AdsTesting = false;
	private Ads _ads;

	public enum Platform
	{
		MobileIOS,
		MobileAndroid,
		Web,
		WebFacebook
	}

	/// <summary>
	/// Nothing in this class changes this value after initialization.
	/// </summary>
	private Platform _platform = Platform.MobileAndroid;

	/// <summary>
	/// The properties must be assigned before connectToFacebook, which writes canvasURL into them
	/// the first time it runs.
	/// </summary>
	public void Init(FacebookUIProperties fbUI, GUIStyle buttonStyle, Texture2D appStore, Texture2D playStore, Texture2D facebookStore)
	{
		_fbUiProperties = fbUI;

		_buttonStyle = buttonStyle;
		_appstore = appStore;
		_playStore = playStore;
		_facebookStore = facebookStore;
		connectToFacebook();

		createAd();
	}

	void Start()
	{
		// Keeps the manager, its Ads component and its Facebook state across scene loads.
		DontDestroyOnLoad(gameObject);
	}

	private static GameManager _instance;
	
	/// <summary>
	/// Returns the cached instance, else one found in the scene, else a new "_gameManager" object.
	/// A found manager is not stored in _instance, so the search repeats on each access.
	/// </summary>
	public static GameManager instance
	{
		get
		{
			GameManager manager = _instance;
			if (manager == null)
			{
				manager = GameObject.FindObjectOfType<GameManager>();
				
				if (!manager)
				{
					GameObject obj = new GameObject("_gameManager");
					manager = obj.AddComponent<GameManager>();
					_instance = manager;
				}
			}
			
			return manager;
		}
	}

	public void createAd()
	{
		_ads = gameObject.AddComponent<Ads>();
		// The integer Range excludes the maximum, so r is 0 (banner) or 1 (interstitial). iOS is
		// forced to interstitial.
		int r = Random.Range(0, 2);
		if (_platform == Platform.MobileIOS)
			r = 1;

		if (r <= 0)
		{
			//create banner
			_ads.createBannerAd(_androidBannerID, _iosBannerID, _AdsTesting, _AdsEnabled);
		}
		else
		{
			//create interstitial
			_ads.createInterstitialAd(_androidInterstitialID, _iosInterstitialID, _AdsTesting);
		}
	}

	/// <summary>
	/// Does nothing until createAd has run. It requests only the interstitial, whichever ad type
	/// was created.
	/// </summary>
	public void showAd()
	{
		if (_ads != null)
		{
			_ads.showInterstitialAd();
		}
	}

	/// <summary>
	/// WebFacebook loads and logs in automatically. Mobile loads, and logs in automatically only
	/// after an earlier fbLoginDone stored "fbAutoConnect". Web leaves both flags false. Only the
	/// first call creates the manager.
	/// </summary>
	public void connectToFacebook()
	{
		
		bool load = false;
		bool autoLogin = false;
		
		if (_platform == Platform.WebFacebook)
		{
			load = true;
			autoLogin = true;
		}
		
		if (_platform == Platform.MobileAndroid || _platform == Platform.MobileIOS)
		{
			load = true;
			if (PlayerPrefs.GetInt("fbAutoConnect") > 0)
				autoLogin = true;
		}
		
		if (fbManager == null)
		{
			// The canvas URL is copied into the UI properties so that the dialog's play button
			// opens it.
			_fbUiProperties.canvasURL = _fbCanvasURL;
			fbManager = FacebookManager.InitFacebook(
				new FacebookSettings(_fbUiProperties, _fbAppID, _fbAppName,_fbIosAppID,_fbScopes, false), 
				load, 
				autoLogin);
			//add callback handling
			fbManager.registerEvent("LoginDone", fbLoginDone);
		}
	}
	
	/// <summary>
	/// Stores the flag that lets later mobile sessions log in automatically. The message is
	/// ignored.
	/// </summary>
	public void fbLoginDone(string message)
	{
		PlayerPrefs.SetInt("fbAutoConnect", 1);
	}
	
	public string canvasURL
	{
		get { return _fbCanvasURL; }
	}
	
	/// <summary>
	/// The site and store links do nothing on WebFacebook, while the Facebook, canvas and Twitter
	/// links always navigate.
	/// </summary>
	public void goToSite()
	{
		if (_platform != Platform.WebFacebook)
		{
			navigateToURL(_siteURL);
		}
	}
	
	public void goToPlayStore()
	{
		if (_platform != Platform.WebFacebook)
		{
			navigateToURL(_playstoreURL);
		}
	}
	
	public void goToAppStore()
	{
		if (_platform != Platform.WebFacebook)
		{
			navigateToURL(_appstoreURL);
		}
	}

	public void goToFacebook()
	{
			navigateToURL(_facebookURL);
	}
	
	public void goToFBCanvas()
	{
			navigateToURL(_fbCanvasURL);
	}

	public void goToTwitter()
	{
			navigateToURL(_twitterURL);
	}

	/// <summary>
	/// Does nothing on Web or WebFacebook.
	/// </summary>
	public void rateURL()
	{
		if (_platform == Platform.MobileAndroid)
			goToPlayStore();
	
		if (_platform == Platform.MobileIOS)
			goToAppStore();
	}

	/// <summary>
	/// Inside the Facebook canvas, it navigates the parent page through JavaScript instead of
	/// opening a new URL from the embedded frame.
	/// </summary>
	private void navigateToURL(string url)
	{
		if (_platform == Platform.WebFacebook)
		{
			Application.ExternalEval("window.parent.location.href = \"" + url + "\"");
		}
		else
		{
			Application.OpenURL(url);
		}
	}

	/// <summary>
	/// Draws buttons only on Web. Each non-empty URL adds a 256x90 button 100 units below the last,
	/// so all three sit at y=0, 100 and 200.
	/// </summary>
	public void showStoreButtons(Rect rect)
	{
		int posY = 0;
		GUI.BeginGroup(rect);
		if (_platform == Platform.Web)
		{
			if (!string.IsNullOrEmpty(_appstoreURL))
			{
				if(GUI.Button(new Rect(0, posY, 256, 90), _appstore, _buttonStyle))
				{
					goToAppStore();
				}
				
				posY += 100;
			}
			
			if (!string.IsNullOrEmpty(_playstoreURL))
			{
				if(GUI.Button(new Rect(0, posY, 256, 90), _playStore, _buttonStyle))
				{
					goToPlayStore();
				}
				
				posY += 100;
			}
			
			if (!string.IsNullOrEmpty(_fbCanvasURL))
			{
				if(GUI.Button(new Rect(0, posY, 256, 90), _facebookStore, _buttonStyle))
				{
					goToFBCanvas();
				}
				
				posY += 100;
			}
		}
		
		GUI.EndGroup();
	}
}
