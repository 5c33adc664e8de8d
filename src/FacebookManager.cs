using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Dalvera.Facebook;
using MiniJSON = Facebook.MiniJSON;

/// <summary>
/// Drives the login chain through messageListener: LoginDone, then PermissionsLoaded, then
/// UsersLoaded, then image loading.
/// </summary>
public class FacebookManager : MonoBehaviour 
{
	private bool _autoLogin; //if true, it will login at start
	private bool _loading; //true if a request is made and fb is waiting for an ansewer
	private bool _imagesLoaded; //If all the pictures from users are loaded
	private FacebookUI _facebookUI;	//The in-game Facebook ui;
	private Dictionary<string, Dalvera.Facebook.User> _users; 
	private Dictionary<string, string> _permissions;
	private FacebookSettings _settings;
	private Dictionary<string, FBEvent> _FBevents;

	public delegate void FBEvent(string message);

	private delegate void _CallBack();

	/// <summary>
	/// Inits the facebook.
	/// </summary>
	/// <returns>The facebook.</returns>
	/// <param name="settings">Settings.</param>
	/// <param name="enabled">If set to <c>true</c> to show the UI controller.</param>
	
	public static FacebookManager InitFacebook(FacebookSettings settings, bool enabled = true, bool autoLogin = true) 
	{
		//If FB already initialized
		if (FB.IsInitialized) 
		{
			// Once FB is initialized, returns the existing manager from the scene and ignores the
			// new settings; this may be null if none exists.
			return (FacebookManager)FindObjectOfType(typeof(FacebookManager));	
		}

		//Start the FB Manager
		GameObject fbManagerObject = new GameObject("#_facebookManager");
		FacebookManager fbManager = fbManagerObject.AddComponent<FacebookManager>();
		fbManager._settings = settings;
		fbManager._users = new Dictionary<string, Dalvera.Facebook.User>();
		fbManager._permissions = new Dictionary<string, string>();
		fbManager._facebookUI = new FacebookUI(fbManager, settings.uiProperties);
		fbManager._FBevents = new Dictionary<string, FBEvent>();
		fbManager._imagesLoaded = false;
		fbManager._autoLogin = autoLogin;
		// Dialogs start disabled and are shown right away only when enabled is false; with enabled
		// true they wait for login or init.
		fbManager._facebookUI.enableFBDialogs(false);

		//Showing UI by default
		if (!enabled) 
		{
			fbManager._facebookUI.enableFBDialogs(true);
		}
		//Init FB
		if (enabled) 
		{
			fbManager.initFacebook();
		}

		return fbManager;
	}

	/// <summary>
	/// Inits the facebook.
	/// </summary>
	public void initFacebook()
	{
		if (!isLoggedIn && !FB.IsInitialized) 
		{
			if (_autoLogin) 
			{
				updateStatus();
			} 
			else 
			{
				_facebookUI.enableFBDialogs(true);
			}

			// The callback runs after the SDK is ready, so login and the InitComplete and
			// LoginDone events cannot come before init.
			FB.Init(delegate 
			        {
				if (_autoLogin)	
					login();

				messageListener("InitComplete");

				if (isLoggedIn)
					messageListener("LoginDone");
			});
		}
	}

	/// <summary>
	/// Registers an event.
	/// </summary>
	/// <param name="evName">EvName.</param>
	/// <param name="ev">Ev.</param>
	public void registerEvent(string evName, FBEvent ev)
	{
		if (_FBevents.ContainsKey(evName))
		{
			_FBevents.Remove(evName);
		}
		
		// Holds one handler per event name; registering a name again replaces the previous handler
		// instead of adding to it.
		_FBevents[evName] = ev;
	}

	/// <summary>
	/// Login Facebook
	/// </summary>
	public void login() 
	{
		if (!isLoggedIn && isInitialized) 
		{
			updateStatus();
			FB.Login(_settings.scopes, delegate(FBResult result) 
			{
				if (string.IsNullOrEmpty(result.Error) && FB.IsLoggedIn) 
				{
					Dictionary<string, object> dt = deserialize(result.Text);

					// A successful result can still report is_logged_in false, and that case is
					// treated as cancelled.
					if ((bool)dt["is_logged_in"])
					{
						messageListener("LoginDone");
						_facebookUI.enableFBDialogs(true);
					}
					else
					{
						messageListener("LoginCanceled");
					}
				} 
				else 
				{
					//DEVICE DONT CONECTED TO INTERNET OR USER DONT ALLOW TO YOUR APP ACCESS HIS FACEBOOK ACCOUNT
					messageListener("LoginCanceled");
				}
			});
		}
	}

	/// <summary>
	/// Gets the permissions.
	/// </summary>
	private void getPermissions() 
	{
		if (isLoggedIn) 
		{
			updateStatus(true);
			FB.API("/me/permissions", Facebook.HttpMethod.GET, delegate(FBResult result) 
			{	
				if (string.IsNullOrEmpty(result.Error)) 
				{
					List<object> data = (List<object>)deserialize(result.Text)["data"];
					
					foreach(Dictionary<string, object> dt in data)
					{
						// Later entries for the same permission overwrite earlier ones; the values
						// are the status strings returned by the API.
						_permissions[dt["permission"].ToString()] = dt["status"].ToString();
					}
				}

				// Fires even on error, as the getters do, so the users still load and loading ends.
				messageListener("PermissionsLoaded");
			});
		}
	}
	
	/// <summary>
	/// Gets my user data
	/// </summary>
	public void getMe(FBEvent callback = null) 
	{
		// Each getter below fires its event and callback even on error, so the chain in getUsers
		// always reaches the end.
		FB.API("/me?fields=id,name,picture.width(100).height(100)", Facebook.HttpMethod.GET, delegate(FBResult result) 
		{
			if (string.IsNullOrEmpty(result.Error)) 
			{
				Dictionary<string, object> dt = deserialize(result.Text); 		
				// Users are keyed by id, so loading again replaces an existing entry along with
				// its type.
				_users[dt["id"].ToString()] = new Dalvera.Facebook.User(dt, "me");
			}

			messageListener("MeLoaded");
			if (callback != null)
				callback("MeLoaded");
		});
	}
	
	/// <summary>
	/// Gets my facebook friends
	/// </summary>
	public void getFriends(FBEvent callback = null) 
	{
		FB.API("/me/friends?fields=id,name,picture.width(100).height(100)", Facebook.HttpMethod.GET, delegate(FBResult result) 
		{	
			if (string.IsNullOrEmpty(result.Error)) 
			{
				Dictionary<string, object> data = deserialize(result.Text);
				
				foreach(Dictionary<string, object> dt in (List<object>)data["data"])
				{
					_users[dt["id"].ToString()] = new Dalvera.Facebook.User(dt, "friends");
				}
			}	

			messageListener("FriendsLoaded");
			if (callback != null)
				callback("FriendsLoaded");
		});
	}
	
	/// <summary>
	/// Gets the invitable friends.
	/// </summary>
	public void getInvitableFriends( FBEvent callback = null) 
	{
		FB.API("/me/invitable_friends?fields=id,name,picture.width(100).height(100)", Facebook.HttpMethod.GET, delegate(FBResult result) 
		{	
			if (string.IsNullOrEmpty(result.Error)) 
			{			
				Dictionary<string, object> data = deserialize(result.Text);

				foreach(Dictionary<string, object> dt in (List<object>)data["data"])
				{
					_users[dt["id"].ToString()] = new Dalvera.Facebook.User(dt, "invitable_friends");
				}
			}	

			messageListener("InvitableFriendsLoaded");
			if (callback != null)
				callback("InvitableFriendsLoaded");
		});
	}
	
	/// <summary>
	/// Gets the tagable friends.
	/// </summary>
	public void getTagableFriends(FBEvent callback = null)
	{
		// Taggable friends carry separate ids, so each entry is matched by setTagID against users
		// already loaded instead of being added.
		FB.API("/me/taggable_friends?fields=id,picture.width(100).height(100)", Facebook.HttpMethod.GET, delegate(FBResult result) 
		{	
			if (string.IsNullOrEmpty(result.Error)) 
			{			
				Dictionary<string, object> data = deserialize(result.Text);

				foreach(Dictionary<string, object> dt in (List<object>)data["data"])
				{
					foreach(Dalvera.Facebook.User user in _users.Values)
					{
						if (user.setTagID(dt))
							break;
					}
				}
			}	

			messageListener("TagableFriendsLoaded");
			if (callback != null)
				callback("TagableFriendsLoaded");
		});	
	}

	/// <summary>
	/// Gets a list of users to handle inside the game
	/// </summary>
	public void getUsers() 
	{
		if (isLoggedIn)
		{
			updateStatus(true);
			// The calls are nested so each list loads only after the previous one finishes; tag
			// ids need the users loaded before them.
			getMe( delegate(string a)
			      {
				getFriends( delegate(string b)
				           {
					getInvitableFriends( delegate(string c)
					                    {
						getTagableFriends(delegate (string d)
						                  {
							updateStatus();
							messageListener("UsersLoaded");
						});
					});
				});
			});
		}
	}
	
	/// <summary>
	/// Load the Facebook user images
	/// </summary>
	private void loadImages() 
	{
		bool goAhead = false;
		
		// Starts one download at a time; each finished image calls back here, so images load in
		// sequence until none are left.
		foreach (Dalvera.Facebook.User user in _users.Values) 
		{
			//If for some reason that picture is not loaded then load it
			if(!string.IsNullOrEmpty(user.picture) && user.image == null) 
			{
				goAhead = true;
				StartCoroutine(loadImage(user.id, user.picture));
				break;
			}
		}
		
		if (!goAhead) 
		{
			_imagesLoaded = true;
			messageListener("allImagesLoaded");
		} 
		else 
		{
			_imagesLoaded = false;
		}
	}
	
	/// <summary>
	/// Loads the image.
	/// </summary>
	/// <returns>The image.</returns>
	/// <param name="id">Identifier.</param>
	/// <param name="url">URL.</param>
	IEnumerator loadImage(string id, string url) 
	{
		WWW loader = new WWW(url);
		
		yield return loader;
		
		if (loader.isDone && string.IsNullOrEmpty(loader.error)) 
		{
			_users[id].loadTexture(loader.texture);
			loadImages();
			messageListener("ImageLoaded"); 
		}
		else
		{
			// A failed download leaves that user without an image, and the rest still load.
			_users[id].loadTexture(null);
			loadImages();
		}
	}
	
	/// <summary>
	/// Uploads a picture to FB
	/// </summary>
	/// <param name="image">Image.</param>
	/// <param name="title">Title.</param>
	public void uploadPicture(Texture2D image, string title, string friendID = "", Vector2 pos = default(Vector2)) 
	{
		byte[] bytes = image.EncodeToPNG();
		uploadImage(bytes, title, friendID, pos);
	}
	
	/// <summary>
	/// Uploads the image.
	/// </summary>
	/// <param name="bytes">Bytes.</param>
	/// <param name="title">Title.</param>
	private void uploadImage(byte[] bytes, string title, string friendID = "", Vector2 pos = default(Vector2))	
	{
		WWWForm form = new WWWForm();
		
		form.AddBinaryData( "image" , bytes , "image.png" );
		form.AddField("message", title);
		
		FB.API ("me/photos", Facebook.HttpMethod.POST, delegate(FBResult result)
		{
			if (string.IsNullOrEmpty(result.Error)) 
			{
				// A tag is added only when a friend id is given and pos is not exactly (0,0), so a
				// tag at the origin cannot be set.
				if (!string.IsNullOrEmpty(friendID) && pos != Vector2.zero)
				{
					messageListener("ImageReadyForTag");				
					Dictionary<string, object> data = deserialize(result.Text);
					string photoID = data["id"].ToString();
					tagImage(photoID, friendID, pos);
				}
				else
				{
					messageListener("ImageUploaded");
				}
			}
		}, form);
	}
	
	/// <summary>
	/// Tags the image.
	/// </summary>
	/// <param name="photoID">Photo I.</param>
	/// <param name="userID">User I.</param>
	/// <param name="pos">Position.</param>
	private void tagImage(string photoID, string userID, Vector2 pos)
	{
		Dictionary<string, string> vars = new Dictionary<string, string>();
		// Coordinates are written with a decimal point whatever the device's locale, for example
		// x:50,y:25.5.
		vars["tags"] = "[{tag_text:\"\",tag_uid:\"" + userID + "\",x:"+ pos.x.ToString(System.Globalization.CultureInfo.InvariantCulture) +",y:"+ pos.y.ToString(System.Globalization.CultureInfo.InvariantCulture) +"}]";
		
		FB.API("/" + photoID + "/tags", Facebook.HttpMethod.POST, delegate(FBResult result)
		{
			if (string.IsNullOrEmpty(result.Error)) 
			{
				// Unlike the other events, this name is a JSON string, so a handler must be
				// registered under that exact text.
				messageListener("{\"message\":\"ImageTagged\"}");
			}
		}, vars);
	}
	
	/// <summary>
	/// Sends the score.
	/// </summary>
	/// <param name="score">Score.</param>
	/// <param name="updateScore">If set to <c>true</c> update score.</param>
	public void sendScore(int score, bool updateScore = false) 
	{
		if (isLoggedIn) 
		{
			Dictionary<string, string> vars = new Dictionary<string, string>();
			vars["score"] = score.ToString();
	
			FB.API("/me/scores", Facebook.HttpMethod.POST, delegate(FBResult result) 
			{
				if (string.IsNullOrEmpty(result.Error)) 
				{
					if ((bool)deserialize(result.Text)["success"]) 
					{
						messageListener("ScoreUpdated");
						
						if (updateScore) 
							getScores();
					}
				} 
			}, vars);
		}
	}
	
	/// <summary>
	/// Gets the scores.
	/// </summary>
	public void getScores() 
	{
		// Sets loading even when logged out, but updateStatus only changes _loading while logged
		// in.
		updateStatus(true);
		
		if (isLoggedIn) 
		{
			//api/v2.0/app_id/scores
			FB.API("/" + _settings.appID + "/scores?fields=score,user.fields(id)", Facebook.HttpMethod.GET, delegate(FBResult result) 
			{
				if (string.IsNullOrEmpty(result.Error)) 
				{
					List<object> data = (List<object>)deserialize(result.Text)["data"];
					
					foreach (Dictionary<string, object> dt in data)
					{
						foreach(Dalvera.Facebook.User user in _users.Values)
						{
							// Each score row goes to the first user that updateScore accepts; rows
							// no user accepts are dropped.
							if(user.updateScore(dt))
								break;
						}						
					}
					
					messageListener("ScoresLoaded");
					updateStatus();
				}
			});
		}
	}
	
	/// <summary>
	/// Sends the request.
	/// </summary>
	/// <param name='to'>To.</param>
	/// <param name='title'>Title.</param>
	/// <param name='message'>Message.</param>
	public void sendRequest(string[] to, string title, string message) 
	{
		if (isLoggedIn && isInitialized) 
		{
			// Sent only when logged in and initialized; otherwise nothing happens and no event
			// fires.
			FB.AppRequest(message, to, null, null, null, string.Empty, title, delegate(FBResult result) 
			{
				if (string.IsNullOrEmpty(result.Error)) 
				{
					messageListener("RequestSent");
				}
			} );
		}
	}
	
	/// <summary>
	/// Sends the post.
	/// </summary>
	/// <param name="link">Link.</param>
	/// <param name="title">Title.</param>
	/// <param name="caption">Caption.</param>
	/// <param name="description">Description.</param>
	/// <param name="pictureURL">Picture UR.</param>
	public void sendPost(string link, string title, string caption, string description, string pictureURL) 
	{
		if (isLoggedIn && isInitialized) 
		{
			FB.Feed(string.Empty, link, title, caption, description, pictureURL, string.Empty, string.Empty, string.Empty, string.Empty, null, delegate(FBResult result) 
			{
				if (string.IsNullOrEmpty(result.Error)) 
				{
					messageListener("PostSent");
				}
			} );
		}
	}

	/// <summary>
	/// Gets the ui.
	/// </summary>
	/// <value>The ui.</value>
	public FacebookUI ui
	{
		get 
		{
			return _facebookUI;
		}
	}

	/// <summary>
	/// Gets the user by.
	/// </summary>
	/// <returns>The user by name.</returns>
	/// <param name="name">Name.</param>
	public Dalvera.Facebook.User getUserByName(string name) 
	{
		foreach(Dalvera.Facebook.User user in _users.Values) 
		{
			// Returns the first match in dictionary order; names do not have to be unique.
			if(user.name == name) 
			{
				return user;
			}
		}

		return null;
	}

	/// <summary>
	/// Gets the user me.
	/// </summary>
	/// <value>The me user.</value>
	public Dalvera.Facebook.User me 
	{
		get 
		{
			foreach(Dalvera.Facebook.User user in _users.Values) 
			{
				if(user.type == "me") 
				{
					return user;
				}
			}
			
			return null;
		}
	}
	
	/// <summary>
	/// Gets the friends.
	/// </summary>
	/// <value>The friends.</value>
	public Dalvera.Facebook.User[] friends 
	{
		get 
		{
			List<Dalvera.Facebook.User> users = new List<Dalvera.Facebook.User>();
			
			foreach(Dalvera.Facebook.User user in _users.Values) 
			{
				if(user.type == "friends") 
				{
					users.Add(user);
				}
			}
			
			Dalvera.Facebook.User[] arrFriends = new Dalvera.Facebook.User[users.Count];
			
			for(int i = 0; i < users.Count; i++) 
			{
				arrFriends[i] = users[i];
			}
			
			return arrFriends;
		}
	}
	
	/// <summary>
	/// Gets the invitable friends.
	/// </summary>
	/// <value>The invitable friends.</value>
	public Dalvera.Facebook.User[] invitableFriends 
	{
		get 
		{
			List<Dalvera.Facebook.User> users = new List<Dalvera.Facebook.User>();
			
			foreach(Dalvera.Facebook.User user in _users.Values) 
			{
				if(user.type == "invitable_friends") 
				{
					users.Add(user);
				}
			}
			
			Dalvera.Facebook.User[] arrFriends = new Dalvera.Facebook.User[users.Count];
			
			for(int i = 0; i < users.Count; i++) 
			{
				arrFriends[i] = users[i];
			}
			
			return arrFriends;
		}
	}
	
	/// <summary>
	/// Gets the tagable friends.
	/// </summary>
	/// <value>The tagable friends.</value>
	public Dalvera.Facebook.User[] tagableFriends 
	{
		get 
		{
			List<Dalvera.Facebook.User> users = new List<Dalvera.Facebook.User>();
			
			foreach(Dalvera.Facebook.User user in _users.Values) 
			{
				// Includes any non-me user that has a tag id, whatever list it came from.
				if(!string.IsNullOrEmpty(user.tagId) && user.type != "me") 
				{
					users.Add(user);
				}
			}
			
			Dalvera.Facebook.User[] arrFriends = new Dalvera.Facebook.User[users.Count];
			
			for(int i = 0; i < users.Count; i++) 
			{
				arrFriends[i] = users[i];
			}
			
			return arrFriends;			
		}
	}
	
	/// <summary>
	/// Gets an array that can be used for leaderboards
	/// </summary>
	/// <value>The leader board.</value>
	public Dalvera.Facebook.User[] leaderBoard
	{
		get
		{
			List<Dalvera.Facebook.User> users = new List<Dalvera.Facebook.User>();

			foreach(Dalvera.Facebook.User user in _users.Values) 
			{
				// The local user is always listed, even with a score of zero; other users only
				// with a score above zero.
				if(user.type != "me")
				{
					if(user.score > 0)
					{
						users.Add(user);
					}
				}
				else
				{
					users.Add(user);
				}
			}

			return Dalvera.Facebook.User.sortUsersByScore(users);
		}
	}

	/// <summary>
	/// Gets a value indicating whether this instance is logged in.
	/// </summary>
	/// <value><c>true</c> if this instance is logged in; otherwise, <c>false</c>.</value>
	public bool isLoggedIn 
	{
		get 
		{
			return FB.IsLoggedIn;
		}
	}

	/// <summary>
	/// Gets a value indicating whether this instance is initialized.
	/// </summary>
	/// <value><c>true</c> if this instance is initialized; otherwise, <c>false</c>.</value>
	public bool isInitialized
	{
		get 
		{
			return FB.IsInitialized;
		}
	}
	
	/// <summary>
	/// Gets a value indicating whether this instance is loading.
	/// </summary>
	/// <value><c>true</c> if this instance is loading; otherwise, <c>false</c>.</value>
	public bool isLoading 
	{
		get 
		{
			return _loading;
		}
	}
	
	/// <summary>
	/// Gets a value indicating whether all images From Users are loaded.
	/// </summary>
	/// <value><c>true</c> if this instance is images loaded; otherwise, <c>false</c>.</value>
	public bool allImagesLoaded 
	{
		get 
		{
			return _imagesLoaded;
		}
	}
	
	/// <summary>
	/// Deserialize the specified json.
	/// </summary>
	/// <param name="data">Json.</param>
	private Dictionary<string, object> deserialize(string data) 
	{
		// Returns null when the JSON root is not an object, so callers indexing the result would
		// throw.
		return MiniJSON.Json.Deserialize(data) as Dictionary<string, object>;
	}
	
	/// <summary>
	/// Checks the status.
	/// </summary>
	public void checkStatus()
	{
		if (!isLoggedIn || !isInitialized)
		{
			_facebookUI.updateState();
		}
	}
	
	/// <summary>
	/// Updates the UI status
	/// </summary>
	public void updateStatus(bool loading = false) 
	{
		if (isLoggedIn && isInitialized) 
		{
			// The flag changes only while logged in and initialized; otherwise the earlier value
			// stays.
			_loading = loading;
		}
		
		_facebookUI.updateState();
	}
	
	/// <summary>
	/// Resets the user selections.
	/// </summary>
	public void resetUserSelections() 
	{	
		foreach(Dalvera.Facebook.User user in _users.Values) 
		{
			user.selected = false;
			
		}
	}

	/// <summary>
	/// Messages listener.
	/// </summary>
	/// <param name="message">Message.</param>
	public void messageListener(string message)
	{
		// ImageLoaded is left out of the log because it fires once per picture.
		if (_settings.logging)
		{
			if (message != "ImageLoaded")
			FbDebug.Log(message);
		}

		// Registered handlers run before the built-in chain, so they see each event before the
		// next request starts.
		if (_FBevents.ContainsKey(message))
		{
			_FBevents[message](message);
		}

		switch(message)
		{
			case "InitComplete":
				
				break;
			case "LoginCanceled":
				_facebookUI.enableFBDialogs(true);
				_facebookUI.enableGameUI();

				break;
			case "LoginDone":
				getPermissions();

				break;
			case "PermissionsLoaded":				
				getUsers();

				break;
			case "UsersLoaded":
				loadImages();   //Loading Images
			
				break;
			case "allImagesLoaded":

				break;

		}	
	}
}
