/*
 * Wraps the Facebook app settings. Construction first writes the app ID, label and index into the
 * "FacebookSettings" resource and sets static FBSettings flags, then stores the UI properties,
 * logging flag, app ID and scopes for read-only access.
 */
using UnityEngine;

namespace Dalvera.Facebook
{
	[System.Serializable]
	public class FacebookSettings
	{
		private string _appID;
		private string _scopes;
		private bool _logging;
		private bool _frictionless;

		private FacebookUIProperties _uiProperties;

		public string appID
		{
			get { return _appID; }
		}
		
		public string scopes
		{
			get { return _scopes; }
		}
		
		public bool logging
		{
			get { return _logging; }
		}

		public FacebookUIProperties uiProperties
		{
			get { return _uiProperties; }
		}

		public FacebookSettings(FacebookUIProperties uiProperties, string appID, string appName, string IosAppID = "" , string scopes = "user_friends,publish_actions", bool logging = true)
		{
			// This runs before the fields are assigned. appName and IosAppID go only to FBSettings
			// and are not kept on this object.
			updateFBSettings(appID, appName, IosAppID, logging);

			_uiProperties = uiProperties;
			_logging = logging;
			_appID = appID;
			_scopes = scopes;
		}
		
		private void updateFBSettings(string appID, string appName, string IosAppID, bool logging = false)
		{
			//edit settings dynamically
			FBSettings settings = Resources.Load("FacebookSettings") as FBSettings;
			// Index 0 is used for the ID, the label and the selected app index, so any earlier
			// entry in slot 0 is overwritten.
			settings.SetAppId(0, appID);
			settings.SetAppLabel(0, appName);
			settings.SetAppIndex(0);
			
			// These are static members, so the last FacebookSettings constructed decides them for
			// every instance.
			FBSettings.IosURLSuffix = IosAppID;
		
			FBSettings.Cookie = true;
			FBSettings.Logging = logging;
			FBSettings.Status = true;
			FBSettings.FrictionlessRequests = true;
		}
	}
}
