/*
 * Draws the Facebook parts of a Unity immediate-mode GUI: the current player, a leaderboard and
 * friend lists as scrollable rows, plus a loading overlay with an optional login or play dialog.
 * All state comes from a FacebookManager, which reports whether it is initialized, logged in and
 * loading, and which supplies the user arrays. The array on display is cached in _users and tagged
 * by _arrayType, so it is fetched once per list kind until the kind changes or resetUI runs. In
 * each GUI pass, updateState comes first, then drawing goes between BeginFacebookGroup and
 * EndFacebookGroup. The first disables GUI controls while Facebook isn't ready, and the second
 * re-enables them and covers the screen.
 */
using UnityEngine;
using System.Linq;

namespace Dalvera.Facebook
{
	[System.Serializable]
	public class FacebookUI
	{
		/// <summary>
		/// When true, EndFacebookGroup draws the login or play dialog on top of the loading
		/// overlay.
		/// </summary>
		private bool _fbDialogs;
		/// <summary>
		/// Set to true by the constructor, by enableGameUI and by the dialog buttons. updateState
		/// overwrites it on its next call.
		/// </summary>
		private bool _guiEnabled;

		/// <summary>
		/// Caches the manager's current user after the first non-null read. resetUI clears it.
		/// </summary>
		private User _user;
		private User[] _users;
		/// <summary>
		/// Holds the tag of the list stored in _users, such as "leaderBoard" or "friends". A
		/// different tag makes the next list call refetch from the manager.
		/// </summary>
		private string _arrayType;
	
		private FacebookManager _fbManager;
		private FacebookUIProperties _properties;

		public delegate void UserClick(User user);

		/// <summary>
		/// A single scroll offset shared by every list. resetUI leaves it unchanged, so switching
		/// lists keeps the previous position.
		/// </summary>
		private Vector2 _scroll = Vector2.zero;
		private Touch _touch;

		internal FacebookUI(FacebookManager manager, FacebookUIProperties props)
		{
			_fbManager = manager;
			_properties = props;
			_guiEnabled = true;
		}

		public void enableGameUI()
		{
			_guiEnabled = true;
		}

		public void enableFBDialogs(bool enable)
		{
			_fbDialogs = enable;
		}

		/// <summary>
		/// Returns true only when the manager is initialized, logged in and not loading.
		/// </summary>
		private bool canShowGUI()
		{
			if (_fbManager.isLoading)
				return false;
			if (!_fbManager.isLoggedIn)
				return false;
			
			if (!_fbManager.isInitialized)
				return false;
			
			if (_fbManager.isInitialized && _fbManager.isLoggedIn && !_fbManager.isLoading)
				return true;
			
			return false;
		}

		/// <summary>
		/// Counts the entries of _users that have a texture. Once the manager reports that all
		/// images are loaded, it returns _users.Length without checking. It reads _users rather
		/// than a passed array, and the shown callers always pass _users.
		/// </summary>
		private int usersWithImages
		{
			get
			{
				int count = 0;
				if (!_fbManager.allImagesLoaded)
				{
					if (_users != null && _users.Length > 0)
					{
						for (int i = 0; i < _users.Length; i++)
						{
							if (_users[i].image != null)
								count++;
						}
					}
				}
				else
				{
					count = _users.Length;
				}

				return count;
			}
		}

	#region public interface
		/// <summary>
		/// After this call, the next me or list call fetches fresh data, and the manager's user
		/// selections are reset too.
		/// </summary>
		public void resetUI()
		{
			_user = null;
			_users = null;
			_arrayType = string.Empty;
			
			_fbManager.resetUserSelections();
		}


		/// <summary>
		/// A true set by enableGameUI or a dialog button lasts only until the next call here. The
		/// close button therefore hides the overlay for at most one pass while the manager is still
		/// not ready.
		/// </summary>
		public void updateState()
		{
			_guiEnabled = canShowGUI();
		}

		/// <summary>
		/// Sets GUI.enabled from _guiEnabled, so controls drawn before EndFacebookGroup stay
		/// inactive while Facebook isn't ready.
		/// </summary>
		public void BeginFacebookGroup(Rect rect)
		{
			if (_guiEnabled)
			{
				GUI.enabled = true;
			}
			else
			{
				GUI.enabled = false;
			}
		}

		public void EndFacebookGroup()
		{
			// GUI.enabled is restored first so that the overlay and the dialog buttons can
			// respond. The box spans Screen.width by Screen.height in the current GUI units.
			if (!_guiEnabled)
			{
				GUI.enabled = true;
				
				GUI.Box(new Rect(0, 0, Screen.width, Screen.height), "LOADING", _properties.loaidngBlendStyle);
				
				if (_fbDialogs)
				{
					showFBDialog();
				}
			}
		}

		/// <summary>
		/// Draws nothing when the manager is initialized and logged in, even if it is still
		/// loading. The two inner branches exclude each other: not initialized offers the canvas
		/// URL, while initialized but logged out offers login.
		/// </summary>
		private void showFBDialog()
		{
			//facebook is not initialized
			if (!_fbManager.isInitialized || !_fbManager.isLoggedIn)
			{
				// The group is 315 by 180, offset from the screen centre. On a 1024x768 screen it
				// starts at (362, 294).
				GUI.BeginGroup(new Rect((Screen.width / 2) - 150, (Screen.height / 2 ) - 90 , 315, 180));
				GUI.Box(new Rect(0, 15, 300, 160), string.Empty, _properties.dialogBox);

				if (!_fbManager.isInitialized)
				{
					GUI.Label(new Rect(25, 30, 250, 100), _properties.gotoFacebookText, _properties.dialogLabel);
					if (GUI.Button(new Rect(40, 80, 256, 80), _properties.playButton, GUIStyle.none))
					{
						//OK
						_guiEnabled = true;
						Application.OpenURL(_properties.canvasURL);
					}
				}

				if (!_fbManager.isLoggedIn && _fbManager.isInitialized)
				{
					GUI.Label(new Rect(25, 30, 250, 100), _properties.notConnectedText, _properties.dialogLabel);
					if (GUI.Button(new Rect(20, 100, 256, 90), _properties.loginButton, GUIStyle.none))
					{
						//OK
						_guiEnabled = true;
						_fbManager.login();
					}
				}

				//Always add a close button
				if (GUI.Button(new Rect(275, 0, 40, 40),"X",  _properties.dialogClose))
				{
					//OK
					_guiEnabled = true;
				}
				
				GUI.EndGroup();
			}
		}

		/// <summary>
		/// The current user is drawn at pos with no rank (-1) and no selection toggle. click runs
		/// when the row is pressed.
		/// </summary>
		public void me(Vector2 pos, UserClick click = null)
		{
			if(!canShowGUI())
				return;
			
			if (_user == null)
				_user = _fbManager.me;
			
			if (_user != null)
			{	
				UIUser(_user, pos, -1, false, click);
			}
		}

		/// <summary>
		/// leaderboard rows show a 1-based rank and the score above the name. userview rows show
		/// only the name.
		/// </summary>
		private enum ViewType 
		{
			leaderboard,
			userview
		}

		/// <summary>
		/// The cached array is reused each pass, so later changes to the manager's leaderboard show
		/// only after resetUI or a switch to another list. A limit of 0 shows all entries.
		/// </summary>
		public void leaderBoard(Rect rect, int limit = 0, bool showWithImages = false, bool selectMultiple = false, UserClick click = null)
		{
			if (!canShowGUI())
				return;
			
			if (_arrayType != "leaderBoard" || _users == null)
			{
				_users = _fbManager.leaderBoard;
				_arrayType = "leaderBoard";
			}
			
			if (_users != null)
			{
				usersView(rect, _users, limit, showWithImages, ViewType.leaderboard, selectMultiple, click);
			}
		}
		
		public void friends(Rect rect, int limit = 0, bool showWithImages = false, bool selectMultiple = false, UserClick click = null)
		{
			if (!canShowGUI())
				return;
			
			if (_arrayType != "friends" || _users == null)
			{
				_users = _fbManager.friends;
				_arrayType = "friends";
			}
			
			if (_users != null)
			{
				usersView(rect, _users, limit, showWithImages, ViewType.userview, selectMultiple, click);
			}
		}
		
		
		public void invitableFriends(Rect rect, int limit = 0, bool showWithImages = false, bool selectMultiple = false, UserClick click = null)
		{
			if (!canShowGUI())
				return;
			
			if (_arrayType != "invitableFriends" || _users == null)
			{
				_users = _fbManager.invitableFriends;
				_arrayType = "invitableFriends";
			}
			
			if (_users != null)
			{
				usersView(rect, _users, limit, showWithImages, ViewType.userview, selectMultiple, click);
			}
		}
		
		public void taggableFriends(Rect rect, int limit = 0, bool showWithImages = false, bool selectMultiple = false, UserClick click = null)
		{
			if (!canShowGUI())
				return;
			
			if (_arrayType != "taggableFriends" || _users == null)
			{
				_users = _fbManager.tagableFriends;
				_arrayType = "taggableFriends";
			}
			
			if (_users != null)
			{
				usersView(rect, _users, limit, showWithImages, ViewType.userview, selectMultiple, click);
			}
		}
		
		/// <summary>
		/// Each row is 100 units tall and placed 105 apart. With 10 users and a limit of 3, showMax
		/// is 3 and the content height is 315. A limit of 20 exceeds the length and is ignored, so
		/// showMax is 10.
		/// </summary>
		private void usersView(Rect rect, User[] users, int limit = 0, bool showWithImages = false, ViewType viewType = ViewType.userview, bool selectMultiple = false, UserClick click = null)
		{
			// Touch scrolling is applied only while the pointer is inside the view rect.
			if (rect.Contains(Event.current.mousePosition))
			{
				//drag the view here
				touchDrag();
			}

			int showMax = users.Length;
			if (limit > 0 && limit <= users.Length)
			{
				showMax = limit;
			}

			// With images only, showMax counts users that have images; users without one are passed
			// over, and row counts the rows drawn.
			if (showWithImages)
			{
				showMax = usersWithImages;
				if (limit > 0 && limit <= usersWithImages)
				{
					showMax = limit;
				}
			}

			// The content is 50 units narrower than the view, which leaves room for the vertical
			// scrollbar.
			_scroll = GUI.BeginScrollView(rect, _scroll, new Rect(0, 0, rect.width - 50, showMax * 105));
			
			int row = 0;
			for(int i = 0; i < users.Length && row < showMax; i++)
			{
				if (users[i] != null)
				{
					// Users without a texture are skipped, and rows pack by row while the rank
					// stays i+1. If only entries 0 and 2 have images, they occupy rows 0 and 1
					// with ranks 1 and 3.
					if (showWithImages && users[i].image != null)
					{
						if (viewType == ViewType.userview)
						{
							UIUser(users[i], new Vector2(0, row * 105), -1, selectMultiple, click);
						}
						
						if (viewType == ViewType.leaderboard)
						{
							UIUser(users[i], new Vector2(0, row * 105), i + 1, selectMultiple, click);
						}
						row++;
					}

					// Here positions come from i, not row, so a null entry leaves an empty
					// 105-unit slot and is not counted toward showMax.
					if (!showWithImages)
					{
						if (viewType == ViewType.userview)
						{
							UIUser(users[i], new Vector2(0, i * 105), -1, selectMultiple, click);
						}
					
						if (viewType == ViewType.leaderboard)
						{
							UIUser(users[i], new Vector2(0, i * 105), i + 1, selectMultiple, click);
						}
						row++;
					}

				}
			}
			
			GUI.EndScrollView();
		}
		
		/// <summary>
		/// Adds the first touch's vertical movement to the shared scroll offset, only during its
		/// Moved phase.
		/// </summary>
		private void touchDrag()
		{
			if (Input.touchCount > 0)
			{
				_touch = Input.touches[0];
				if (_touch.phase == TouchPhase.Moved)
				{
					_scroll.y += _touch.deltaPosition.y;
				}
				
			}
		}

		/// <summary>
		/// Draws one 450x100 row. With a click handler, the background is a button. With toggle
		/// set, a toggle is also drawn over the same area and writes user.selected.
		/// </summary>
		private void UIUser(User user, Vector2 pos, int number = -1, bool toggle = false, UserClick click = null)
		{
			GUI.BeginGroup(new Rect(pos.x, pos.y, 450, 100));

			if (click != null)
			{
				if (GUI.Button(new Rect(0, 0, 344, 100), string.Empty, _properties.backgroundStyle))
				{
					// The selection flips before the callback runs, so click sees the new value.
					if (toggle)
						user.selected = !user.selected;
					
					click(user);
				}
			}
			else
			{
				if (!toggle)
					GUI.Label(new Rect(0, 0, 344, 100), string.Empty, _properties.backgroundStyle);
			}
			
			if (toggle)
			{
				user.selected = GUI.Toggle(new Rect(0, 0, 344, 100), user.selected, string.Empty, _properties.backgroundStyle);
			}
			
			// A non-negative number switches to the two-line layout with rank and score.
			if (number >= 0)
			{
				GUI.Label(new Rect(34, 35, 20, 20), number.ToString(), _properties.numberStyle);
				GUI.Label(new Rect(150, 25, 200, 20), user.score.ToString(), _properties.labelStyle);
				GUI.Label(new Rect(150, 50, 200, 20), user.name, _properties.labelStyle);
			}
			else
			{
				GUI.Label(new Rect(150, 35, 200, 20), user.name, _properties.labelStyle);
			}
			
			GUI.Label(new Rect(55, 5, 90, 90), user.image, _properties.labelStyle);
			
			GUI.EndGroup();
		}
	#endregion
	}

	/// <summary>
	/// Holds serializable texts, textures and styles for FacebookUI. GameManager.connectToFacebook
	/// overwrites canvasURL before building FacebookSettings.
	/// </summary>
	[System.Serializable]
	public class FacebookUIProperties
	{
		public string canvasURL = "http://google.com";
		public string notConnectedText = "facebook login required for this feature";
		public string gotoFacebookText = "Play on facebook to use this feature";

		public Texture2D loginButton;
		public Texture2D playButton;

		public GUIStyle dialogBox;
		public GUIStyle dialogLabel;
		public GUIStyle dialogClose;
		public GUIStyle loaidngBlendStyle;
		public GUIStyle labelStyle;
		public GUIStyle numberStyle;
		public GUIStyle backgroundStyle;
	}
}
