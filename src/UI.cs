/*
 * Draws the game's immediate-mode GUI and keeps its per-screen state, its shop contents and its
 * saved choices in step. Unity calls OnGUI, which renders every UIProperties entry whose enabled
 * flag is set; each show method returns early unless the entry's Name matches its screen, so
 * showGUIByName acts as the screen switch. Shop categories are indexed by position: 0 holds
 * weapons, 1 wallpapers and 2 outfits. loadGame restores saved wallpaper and outfit choices
 * through SaveLoad and runs again after each purchase or selection. Score display depends on the
 * "ScoreUpdated" event that Start registers, together with the _clickedOnScores flag.
 */
using UnityEngine;

using Dalvera.Facebook;

namespace NativeDialogModes
{
	public enum eModes
	{
		/// <summary>
		/// Neither value is referenced anywhere in UI.
		/// </summary>
		WEBVIEW_DIALOG_MODE,
		FAST_APP_SWITCH_SHARE_DIALOG
	};
}


/// <summary>
/// Per-screen GUI state. Name picks which show method draws the entry. The two xPos/hidden pairs
/// drive the sliding side panels, and the toolbar, scroll and touch fields persist between OnGUI
/// calls.
/// </summary>
[System.Serializable]
public class UIProperties
{
	public string Name;
	public float yPos;
	public bool hidden1;
	public float xPos1;
	public bool hidden2;
	public float xPos2;
	public bool enabled;
	public Texture2D[] img;
	
	public int toolbarIndex;
	public Texture2D[] toolbarImg;
	public Vector2 scrollSize; 
	public Vector2 scrollSize2; 
	public Touch touch;
	public Touch touch2;
	
	public ShopItems selectedItem;
	public ShopItems selectedItem2;
	public ShopItems selectedItem3;
	
	/// <summary>
	/// Returns the screen to its opening layout: left panel visible at offset 0, right panel hidden
	/// at -102 (the same offset its slide animation uses), toolbar closed, scroll positions at the
	/// top and no item selected.
	/// </summary>
	public void resetUI(){
		this.xPos1 = 0.0f;
		this.xPos2 = -102.0f;
		this.toolbarIndex = 0;
		this.scrollSize = Vector2.zero;
		this.scrollSize2 = Vector2.zero;
		this.selectedItem = null;
		this.selectedItem2 = null;
		this.selectedItem3 = null;
		this.hidden1 = false;
		this.hidden2 = true;
	}
}

/// <summary>
/// One shop entry. id is the value SaveLoad stores for wallpaper and outfit choices; img is the
/// icon and texture is what the game applies. stretch is passed to setWalpaper.
/// </summary>
[System.Serializable]
public class ShopItems
{
	public string Name;
	public int id;
	public int price;
	public string description;
	public bool bought;
	public Texture2D img;
	public Texture2D texture;
	public bool stretch;
}

/// <summary>
/// A shop category. Its position in UI.shopItems decides its meaning (weapons, wallpapers,
/// outfits), not its name.
/// </summary>
[System.Serializable]
public class ShopItemsDB
{
	public string name;
	public ShopItems[] items;
}

public class UI : MonoBehaviour 
{
	/// <summary>
	/// Set when the player asks for the leaderboard, so that the next ScoreUpdated callback opens
	/// the Scores screen instead of syncing the high score.
	/// </summary>
	private bool _clickedOnScores;
	
	public Game game;
	
	public GUISkin skin; 

	public FacebookUIProperties fbUIProperties;
		
	public Texture2D[] facebookTextures;
	
	public Texture2D[] storeTextures;
	
	public UIProperties[] uiProps; 
	public ShopItemsDB[] shopItems;
	
	
	
	string fbMessage;

	
	// Use this for initialization
	void Start () 
	{
		_clickedOnScores = false;
		
		// Custom style 13 and the first three store textures are handed to GameManager, so the
		// skin and the texture array must contain at least that many entries.
		GameManager.instance.Init(
				this.fbUIProperties,
				this.skin.customStyles[13],
				this.storeTextures[0],
				this.storeTextures[1],
				this.storeTextures[2]);
		

		
		// Applies the saved sound, shop, wallpaper and outfit state before the first OnGUI pass
		// draws anything.
		this.loadGame();

		
		GameManager.instance.fbManager.registerEvent("ScoreUpdated", this.onHighscoresLoaded);
		GameManager.instance.fbManager.registerEvent("UsersLoaded", this.onFBInited);
	}
	
	void OnGUI()
	{
		this.renderGUI();
	}
	



	/// <summary>
	/// Runs on "UsersLoaded" and requests the score list from fbManager.
	/// </summary>
	public void onFBInited(string message = "")
	{
		GameManager.instance.fbManager.getScores();
	}
	
	
	/**
	 * 	method to send score to Facebooks highscores
	 * 
	 */
	
	public void getHighscores()
	{
		// Sends the current total score to fbManager. The leaderboard itself appears later, in
		// onHighscoresLoaded.
		GameManager.instance.fbManager.checkStatus();

		GameManager.instance.fbManager.sendScore(this.game.totalScore, true);
		Debug.Log("SEND SCORE");

	}
	
	/** 
	 * 	callback from heard ScoreUpdated  event.
	 *  A) User either completed a Game Round
	 *  B) User has clicked on leaderboard to show scores
	 * 
	 * */
	public void onHighscoresLoaded(string message = "")
	{
		// When the player asked for scores, every screen is reset and only Scores is shown.
		// Clearing the flag makes later score updates take the sync branch.
		if(this._clickedOnScores){
			GameManager.instance.fbManager.ui.resetUI();
			this.showGUIByName("Scores");
			this._clickedOnScores = false;
		}else{	
			
			/*if player got new score*/
			if(this.game.totalScore > GameManager.instance.fbManager.me.score){
				GameManager.instance.fbManager.sendScore(this.game.totalScore, false);
			}
			/*if facebook score is bigger*/
			if(this.game.totalScore < GameManager.instance.fbManager.me.score){
				SaveLoad.saveHighScore(GameManager.instance.fbManager.me.score);
			}
			
			this.game.updateHighscore();
		}
	}


	
	/// <summary>
	/// Can run more than once (at start, on Start, and after shop actions). It re-reads the shop
	/// items and reapplies the saved wallpaper and outfit, so the displayed state always follows
	/// storage.
	/// </summary>
	public void loadGame()
	{
		this.game.enableSound(SaveLoad.soundEnabled());	
		this.shopItems = SaveLoad.loadShopItems(this.shopItems);
		
		int walpaper = SaveLoad.loadWalpaper();
		int outfit = SaveLoad.loadOutfit();
		
		// A saved id below 1 is raised to 1, so a stored 0 selects the item whose id is 1. If no
		// item has a matching id, the loops change nothing.
		if(walpaper < 1)
			walpaper = 1;
		
		if(outfit < 1)
			outfit = 1;
			
		
		for(int y= 0; shopItems[1].items.Length > y; y++)
		{
			if(walpaper == shopItems[1].items[y].id){
				// The restored choice is written into uiProps[2], the same fields the right-panel
				// picker highlights.
				this.uiProps[2].selectedItem2 = shopItems[1].items[y];
				this.game.setWalpaper(this.uiProps[2].selectedItem2.texture, this.uiProps[2].selectedItem2.stretch);
				break;
			}
		}
		
		for(int y= 0; shopItems[2].items.Length > y; y++)
		{
			if(outfit == shopItems[2].items[y].id){
				this.uiProps[2].selectedItem3 = shopItems[2].items[y];
				this.game.setDummyTexture(this.uiProps[2].selectedItem3.texture);
				break;
			}
		}

	}
	
	
	private void renderGUI()
	{

		// The skin is assigned each pass so that the skin's customStyles are the ones used for
		// everything drawn below.
		GUI.skin = this.skin;

		// The draw calls are nested inside fbManager's group and the GUISizer block. Begin and End
		// calls must stay paired, in reverse order, at the end of the method.
		GameManager.instance.fbManager.ui.BeginFacebookGroup(new Rect(0.0f,0.0f, Screen.width, Screen.height));
	
		
		// Layout coordinates in the show methods are written against a 1024x768 reference size
		// handled by GUISizer.
		GUISizer.BeginGUI(1024, 768);
		
		for(int i=0; i < this.uiProps.Length; i++){
			// All four show methods are called for each enabled entry; each one ignores entries
			// whose Name is not its own.
			if(this.uiProps[i].enabled){
				this.showGame(this.uiProps[i]);
				this.showMenu(this.uiProps[i]);
				this.showShop(this.uiProps[i]);
				this.showScores(this.uiProps[i]);
			}
		}

		 
		GUISizer.EndGUI();

		
		GameManager.instance.fbManager.ui.EndFacebookGroup();
	}
	
	
	/// <summary>
	/// Enables every entry whose Name matches and disables the rest. It resets all entries,
	/// including disabled ones, so a screen reopens in its default layout.
	/// </summary>
	private void showGUIByName(string name)
	{
		for(int i=0; i < this.uiProps.Length; i++)
		{
			if(this.uiProps[i].Name == name)
				this.uiProps[i].enabled = true;
			else
				this.uiProps[i].enabled = false;
			
			this.uiProps[i].resetUI();
		}
	}
	
	

	private void showGame(UIProperties prop)
	{
		if(prop.Name != "Game" || prop.enabled == false)
			return;

		// A Game screen with no selection falls back to the first weapon (item 0), both in the UI
		// and in the game.
		if(prop.selectedItem == null){
			prop.selectedItem = this.shopItems[0].items[0];
			this.game.setCurrentWeapon(0);
		}
			
		this.showGameLeftPanel(prop);
		this.showGameRightPanel(prop);
	}
	
	
	private void showGameRightPanel(UIProperties prop)
	{
		// The outer group is anchored to the top-right corner. The inner group is shifted by
		// -xPos2, so xPos2 = -102 pushes the panel 102 units right, mostly off screen.
		GUI.BeginGroup(GUISizer.pivot(
															GUISizer.Pivot.TOP_RIGHT, 
															new Rect(
																	Screen.width, 
																	0, 
																	800, 
																	Screen.height)
															));
		
		GUI.BeginGroup(new Rect(
																-prop.xPos2, 
																0, 
																800, 
																768)
															);
		
		
		this.game.friendPhoto.watermark();
		
		// The slide animates only while no toolbar is open, so the panel stays where it is while a
		// category picker is shown.
		if(prop.toolbarIndex == 0){
			
			float end = 0.0f;
			string label = ">";
			if(prop.hidden2){
				end = -102.0f;
				label = "<";
			}
			
			// Eases toward the target at a rate of deltaTime*5 each frame. At 60 fps that is about
			// 0.083 of the remaining distance: from -102 toward 0, the first frame reaches roughly
			// -93.5.
			prop.xPos2 = Mathf.Lerp(prop.xPos2, end, Time.deltaTime * 5.0f);
			
			if(GUI.Button(new Rect(
									640,
									20,
									70,
									100), label))
			{
				prop.hidden2 = !prop.hidden2;	
			}
		}
		
		GUI.Box(new Rect(700, 0, 120, 768), string.Empty);
		
		

		// Both groups opened above must be closed before returning early, or the GUI group stack
		// would be left unbalanced.
		if(prop.hidden2){
			
			GUI.EndGroup();
			GUI.EndGroup();
			return;
		}

			
			
		
		// Toolbar buttons: image 0 opens category 1 (wallpapers), image 1 opens category 2
		// (outfits), images 3 and 4 are the sound-on and sound-off toggles, and MENU goes back to
		// the menu.
		if(GUI.Button(new Rect(710, 20, 80, 80), prop.toolbarImg[0], this.skin.customStyles[5]))
			prop.toolbarIndex = 1;
					
		
		if(GUI.Button(new Rect(710, 110, 80, 80), prop.toolbarImg[1], this.skin.customStyles[5]))
			prop.toolbarIndex = 2;
		

		if(this.game.soundEnabled()){
			if(GUI.Button(new Rect(710, 290, 80, 80), prop.toolbarImg[3], this.skin.customStyles[5])){
				prop.toolbarIndex = 0;
				this.game.enableSound(false);
				SaveLoad.saveSound(false);
			}
		}else{
			if(GUI.Button(new Rect(710, 290, 80, 80), prop.toolbarImg[4], this.skin.customStyles[5])){
				prop.toolbarIndex = 0;
				this.game.enableSound(true);
				SaveLoad.saveSound(true);
			}
		}
		
		// Leaving through MENU also closes the toolbar and stops the running game.
		if(GUI.Button(new Rect(710, 650, 80, 80), "MENU", this.skin.customStyles[12]))
		{
			prop.toolbarIndex = 0;
			this.showGUIByName("Menu");	
			this.game.stopGame();
		}

		
		if(prop.toolbarIndex > 0)
		{
			
			// The picker's vertical offset follows the button that opened it: 0 for wallpapers and
			// 90 for outfits.
			int toolbar_y = 0;
			if(prop.toolbarIndex == 2)
				toolbar_y = 90;
				
			if(prop.toolbarIndex == 3)
				toolbar_y = 180;
			
			
			GUI.Box(new Rect(205, toolbar_y, 500, 120), string.Empty);
			
				
			if(prop.toolbarIndex < 3 ){
				
				
				
				Rect area = new Rect(210, toolbar_y, 400, 110);		
				
				// Touch scrolling runs only while the pointer is inside the picker's scroll area.
				if (area.Contains(Event.current.mousePosition)){
					this.touchDrag(prop, 1);
				}
				
				
				
				// Content width is 100 per item. For example, 6 items give 600 units inside a
				// 400-wide view, which allows horizontal scrolling.
				prop.scrollSize2 = GUI.BeginScrollView(
										new Rect(210, toolbar_y, 400, 110), 
										prop.scrollSize2, 
										new Rect(0f, toolbar_y, 100 * shopItems[prop.toolbarIndex].items.Length, 90));
				
		
				/*loop thru items */		
				for(int x =0; x < shopItems[prop.toolbarIndex].items.Length; x++){
					
					if(shopItems[prop.toolbarIndex].items[x].bought){
						
							if(GUI.Button(new Rect(x*100 + 10, 10+toolbar_y, 80, 80), shopItems[prop.toolbarIndex].items[x].img, this.skin.customStyles[5]))
							{
								// Picking a bought item applies it at once and saves its id, so
								// loadGame restores the same choice later.
								if(prop.toolbarIndex == 1){
									prop.selectedItem2 = shopItems[prop.toolbarIndex].items[x];
									SaveLoad.saveWalpaper(shopItems[prop.toolbarIndex].items[x].id);
									this.game.setWalpaper(shopItems[prop.toolbarIndex].items[x].texture, shopItems[prop.toolbarIndex].items[x].stretch);
								}
								
								if(prop.toolbarIndex == 2){
									prop.selectedItem3 = shopItems[prop.toolbarIndex].items[x];
									SaveLoad.saveOutfit(shopItems[prop.toolbarIndex].items[x].id);
									this.game.setDummyTexture(shopItems[prop.toolbarIndex].items[x].texture);
								}
							}
							
							// The selected item gets an overlay box in style 7, drawn on top of
							// its button to mark it.
							if((prop.selectedItem2 == shopItems[prop.toolbarIndex].items[x])
								||(prop.selectedItem3 == shopItems[prop.toolbarIndex].items[x])) {
								GUI.Box(
									new Rect(x*100 + 10, 10+toolbar_y, 80, 80),
									shopItems[prop.toolbarIndex].items[x].img, 
									this.skin.customStyles[7]);
							}
							
					}else{
						
						// An unbought item shows its icon with toolbar image 10 drawn over it and
						// cannot be clicked.
						GUI.Box(
							new Rect(x*100 + 10, 10+toolbar_y, 80, 80),
							shopItems[prop.toolbarIndex].items[x].img, 
							this.skin.customStyles[6]);
						
						GUI.Box(
							new Rect(x*100 + 10, 10+toolbar_y, 80, 80),
							prop.toolbarImg[10], 
							this.skin.customStyles[6]);
						
					}
				}
				
				GUI.EndScrollView();
			}
			
			// The X button closes the picker by returning toolbarIndex to 0, which also lets the
			// slide animation resume.
			if(GUI.Button(new Rect(615, 20+toolbar_y, 80, 80), "X", this.skin.customStyles[9]))
				prop.toolbarIndex = 0;
		}
						
		GUI.EndGroup();
		GUI.EndGroup();
	}
	
	
	
	
	private void showGameLeftPanel(UIProperties prop)
	{		
		// The group starts at xPos1, so a negative value slides the left panel off the left edge
		// by that amount.
		GUI.BeginGroup(GUISizer.pivot(
						GUISizer.Pivot.TOP_LEFT,
						new Rect(
								prop.xPos1, 
								0, 
								1060, 
								Screen.height)
						));
			
		
			
		GUI.Label(new Rect(165, 22, 1000, 90),"coins collected: "+this.game.totalScore.ToString(), this.skin.customStyles[8]);
		GUI.Label(new Rect(165, 72, 1000, 90),"coins: "+this.game.score.ToString(), this.skin.customStyles[8]);
		
		
		
		// When friendPhotoUI returns true, the selection resets to the first weapon.
		if(this.game.friendPhoto.friendPhotoUI())
		{
			prop.selectedItem = this.shopItems[0].items[0];
			this.game.setCurrentWeapon(0);
		}
		
		
		// The arrow labels are the reverse of the right panel's because this panel slides in the
		// opposite direction.
		float end = 0.0f;
		string label = "<";
		if(prop.hidden1){
			end = -102.0f;
			label = ">";
		}
		
		prop.xPos1 = Mathf.Lerp(prop.xPos1, end, Time.deltaTime * 5.0f);
		
		if(GUI.Button(new Rect(
								90,
								20,
								70,
								100), label))
		{
			prop.hidden1 = !prop.hidden1;	
		}
		
		GUI.Box(new Rect(-10, 0, 115, 768), string.Empty);

		// Only one group is open here, so one EndGroup is enough before the early return.
		if(prop.hidden1){
			GUI.EndGroup();		
			return;
		}

		
		// Toolbar image 9 resets all weapons, reselects weapon 0 and shows an ad.
		if(GUI.Button(new Rect(10, 680, 80, 80), prop.toolbarImg[9], this.skin.customStyles[5])){
			
			this.game.resetWeapons();
			prop.selectedItem = this.shopItems[0].items[0];
			GameManager.instance.showAd();
		}
		
		
		Rect area = new Rect(0, 10, 95, 668);		
					
		if (area.Contains(Event.current.mousePosition)){
			this.touchDrag(prop,0);
		}
		
		
		// Content height is 100 per weapon; each row is a 90-tall button at y*100+12.
		prop.scrollSize = GUI.BeginScrollView (
											new Rect(0, 10, 98, 668), 
											prop.scrollSize, 
											new Rect(0, 0, 50, 100 * this.shopItems[0].items.Length));
		/*loop thru items */		
		for(int y =0; y < shopItems[0].items.Length; y++){
			
			if(shopItems[0].items[y].bought){
				
					if(GUI.Button(new Rect(0, y*100 + 12, 100, 90), shopItems[0].items[y].img, this.skin.customStyles[5]))
					{
						// Picking the first weapon shows an ad before it is selected.
						if(y == 0){
							GameManager.instance.showAd();
						}
						prop.selectedItem = shopItems[0].items[y];
						this.game.setCurrentWeapon(y);
					}
					
					if(prop.selectedItem == shopItems[0].items[y]) {
						
						GUI.Box(new Rect(0, y*100+12, 100, 90),shopItems[0].items[y].img, this.skin.customStyles[7]);
					}
					
			}else{
				GUI.Box(new Rect(0, y*100 + 12, 100, 90), shopItems[0].items[y].img, this.skin.customStyles[6]);
				
				GUI.Box(new Rect(0, y*100 + 12, 100, 90),prop.toolbarImg[10], this.skin.customStyles[6]);
			}
			
		}
		
		GUI.EndScrollView();
		
		GUI.EndGroup();
	}
	
	
	
	private void showMenu(UIProperties prop)
	{
		if(prop.Name != "Menu" || prop.enabled == false)
			return;

		// The store buttons are drawn in a 270x650 area anchored to the top-right corner of the
		// screen.
		GameManager.instance.showStoreButtons(
							GUISizer.pivot(
								GUISizer.Pivot.TOP_RIGHT,
								new Rect(
										Screen.width, 
										10, 
										270, 
										650)
										)
										);

		
		// The menu group is centred on screen and shifted vertically by yPos.
		GUI.BeginGroup(GUISizer.pivot(
									GUISizer.Pivot.MIDDLE_CENTER,
									new Rect(Screen.width/2 ,
			                        Screen.height/2 + prop.yPos,
			                        450, 
			                        650)
									));
		
		GUI.Box(new Rect(0, 50, 450, 595), string.Empty);


		if(GUI.Button(new Rect(0, 0, 600, 300), prop.img[0], GUIStyle.none))
		{
			GameManager.instance.goToSite();
		}
		
		if(GUI.Button(new Rect(0, 300, 450, 70), "Start Teasing!", GUI.skin.customStyles[0]))
		{
			this.showGUIByName("Game");	
			this.game.startGame();	
			
			// Reloading after startGame reapplies the saved wallpaper and outfit to the new round.
			this.loadGame();
		}
		
		if(GUI.Button(new Rect(0, 400, 450, 70), "SHOP", GUI.skin.customStyles[0]))
		{
			this.showGUIByName("Shop");	
			GameManager.instance.showAd();
		}
		
		
		
		if(GUI.Button(new Rect(0, 500, 450, 70), "Teasing Scores", GUI.skin.customStyles[0]))
		{
			// The flag is set before the score is sent, so that the ScoreUpdated callback can tell
			// this request apart from a score sync.
			this._clickedOnScores = true;
			this.getHighscores();
		}
		
		GUI.EndGroup();

	}
	
	
	private void showScores(UIProperties prop)
	{
		if(prop.Name != "Scores" || prop.enabled == false)
			return;	

		GameManager.instance.showStoreButtons(
							GUISizer.pivot(
								GUISizer.Pivot.TOP_RIGHT,
								new Rect(
										Screen.width, 
										10, 
										270, 
										650)
										)
										);


			
		GUI.BeginGroup(GUISizer.pivot(
									GUISizer.Pivot.MIDDLE_CENTER,
									new Rect(Screen.width/2 ,
			                        Screen.height/2 + prop.yPos,
			                        520, 
			                        750)
									));
		
		GUI.Box(new Rect(0, 10, 520, 730), string.Empty);
		
		GUI.Label(new Rect(35, 30, 450, 70), "Teasing scores", GUI.skin.customStyles[1]);
		
		
		
		//board
		GameManager.instance.fbManager.ui.leaderBoard(
				new Rect(10, 130, 500, 600),
				0, 
				false, 
				false);
				
		//end of GUI screen
			
		GUI.EndGroup();
			
		GUI.BeginGroup(GUISizer.pivot(
									GUISizer.Pivot.BOTTOM_RIGHT,
									new Rect(Screen.width - 5, Screen.height - 5, 150, 215)
									));
		// The post uses fbManager's stored score (me.score), not the local totalScore.
		if(GUI.Button(new Rect(0, 0,  150, 100), "POST SCORE"))
		{
			GameManager.instance.fbManager.sendPost(GameManager.instance.canvasURL,
						 GameManager.instance.fbManager.me.score +" Teasing Highscores!",
						 string.Empty,
						 "I Just got "+GameManager.instance.fbManager.me.score+" Teasing Highscore!",
						"https://cdn.example/games/tease_me/img/icon.png");
			 
			
		}
		
		if(GUI.Button(new Rect(0, 100,  150, 100), "MENU"))
		{
			this.showGUIByName("Menu");				
		}
		GUI.EndGroup();
	}
	
	
	private void showShop(UIProperties prop)
	{	
		if(prop.Name != "Shop" || prop.enabled == false)
			return;	
			
		GameManager.instance.showStoreButtons(
							GUISizer.pivot(
								GUISizer.Pivot.TOP_RIGHT,
								new Rect(
										Screen.width, 
										10, 
										270, 
										650)
										)
										);
		
		GUI.BeginGroup(GUISizer.pivot(
									GUISizer.Pivot.MIDDLE_CENTER,
									new Rect(Screen.width/2 ,
			                        Screen.height/2 + prop.yPos,
			                        450, 
			                        650)
									));
		
		GUI.Box(new Rect(0, 50, 450, 595), string.Empty);
		GUI.Label(new Rect(0, 70, 450, 70), "Shop", GUI.skin.customStyles[1]);	
		
		
		// GUI.Toolbar returns the chosen category index, which is then used directly to index
		// shopItems, so toolbarImg must have no more entries than shopItems has categories.
		prop.toolbarIndex = GUI.Toolbar(new Rect(
				15, 
				150, 
				420, 
				70), prop.toolbarIndex, prop.toolbarImg);		
		
		Rect area = new Rect(15, 230, 420, 360);		
					
		if (area.Contains(Event.current.mousePosition)){
			this.touchDrag(prop, 0);
		}
		
		prop.scrollSize = GUI.BeginScrollView (
											area, 
											prop.scrollSize, 
											new Rect(0, 0, 150, 120 * this.shopItems[prop.toolbarIndex].items.Length));

		/*loop thru items */		
		for(int y =0; y < shopItems[prop.toolbarIndex].items.Length; y++){
			
			
			
			// Text and style are picked per row. The default is the price in style 10; bought
			// becomes "purchased" in style 11. Price 0 is checked last, so a free item reads
			// "free" even after it is bought.
			int color = 10;
			int price = shopItems[prop.toolbarIndex].items[y].price;
			bool purchased = shopItems[prop.toolbarIndex].items[y].bought;
			string text = "price: "+price.ToString();
			
			if(purchased){
				text = "purchased";
				color = 11;
			}
			
			if(price == 0){
				text = "free";
				color = 11;
			}
			
			// An empty button covers the whole 120-tall row. The icon and labels are drawn after
			// it, so they appear on top.
			if(GUI.Button(new Rect(0, y*120, 400, 120), string.Empty))
			{
				if(!this.shopItems[prop.toolbarIndex].items[y].bought)
				{
					// The purchase goes through only if score is at least the price, e.g. 50 coins
					// buys a 50-coin item. With too few coins the click does nothing.
					if(this.game.score >= this.shopItems[prop.toolbarIndex].items[y].price)
					{
						this.game.updateCoin(this.shopItems[prop.toolbarIndex].items[y].price);
						this.shopItems[prop.toolbarIndex].items[y].bought = true;

						// The whole item set is saved right after the bought flag is set, before
						// any post is sent.
						SaveLoad.saveShopItems(this.shopItems);
						
						
						if(prop.toolbarIndex == 0)
						{
							string image = string.Empty;
							switch(this.shopItems[prop.toolbarIndex].items[y].Name)
							{
								case "Ball":
									image =	"https://cdn.example/games/tease_me/img/icons/weapons/ball.png";
								break;
								
								case "Drill":
									image =	"https://cdn.example/games/tease_me/img/icons/weapons/drill.png";
								break;
								
								case "Grenade":
									image =	"https://cdn.example/games/tease_me/img/icons/weapons/grenade.png";
								break;
								
								case "Rubber Ropes":
									image =	"https://cdn.example/games/tease_me/img/icons/weapons/rubberRope.png";
								break;
							}
							
							// image stays empty for weapon names not listed in the switch, and
							// then no post is sent.
							if(image.Length > 0)
								GameManager.instance.fbManager.sendPost(GameManager.instance.canvasURL,
										 "I Have new Teasing weapon!",
										 string.Empty,
										 "I Just bought "+this.shopItems[prop.toolbarIndex].items[y].Name,
										image);	
						}
						
						
						// A bought wallpaper or outfit becomes the saved choice, and the loadGame
						// call below applies it.
						if(prop.toolbarIndex == 1)
							SaveLoad.saveWalpaper(this.shopItems[prop.toolbarIndex].items[y].id);
						
						
						if(prop.toolbarIndex == 2){
							SaveLoad.saveOutfit(this.shopItems[prop.toolbarIndex].items[y].id);
							
							string image = string.Empty;
							switch(this.shopItems[prop.toolbarIndex].items[y].Name)
							{
								case "Tuxedo":
									image = "https://cdn.example/games/tease_me/img/icons/outfits/outfit2.png";
								break;
								
								case "SCP-173":
									image = "https://cdn.example/games/tease_me/img/icons/outfits/scp173.png";
								break;
								
								case "Slenderman":
									image = "https://cdn.example/games/tease_me/img/icons/outfits/slenderMan.png";
								break;
							}
							
							// As with weapons, an outfit name not in the switch leaves image empty
							// and sends no post.
							if(image.Length > 0)
								GameManager.instance.fbManager.sendPost(GameManager.instance.canvasURL,
										 "Got new outfit!",
										 string.Empty,
										 "Isn't is awesome? got new outfit: "+this.shopItems[prop.toolbarIndex].items[y].Name,
										image);	
							
						}
						
					
						
						/*update menu*/
						this.loadGame();
					}
					
				
					
				}else{

					// Clicking an item that is already owned only saves it as the wallpaper or
					// outfit choice. For weapons (category 0) nothing is saved, and loadGame still
					// runs.
					if(prop.toolbarIndex == 1)
						SaveLoad.saveWalpaper(this.shopItems[prop.toolbarIndex].items[y].id);
				
					if(prop.toolbarIndex == 2)
						SaveLoad.saveOutfit(this.shopItems[prop.toolbarIndex].items[y].id);
						
					this.loadGame();
				}
			}
				
				
			GUI.Box(new Rect(5, y*120 + 12, 100, 100),shopItems[prop.toolbarIndex].items[y].img, GUIStyle.none);	
			GUI.Label(new Rect(108, y*120 + 8 ,  100, 100), shopItems[prop.toolbarIndex].items[y].Name, GUI.skin.customStyles[3]);
			GUI.Label(new Rect(108, y*120 + 40 ,  280, 100), shopItems[prop.toolbarIndex].items[y].description, GUI.skin.customStyles[4]);
			
			
			
			GUI.Label(new Rect(100, y*120 + 10 ,  280, 100), text, GUI.skin.customStyles[color]);	
			
		}
		
		
		GUI.EndScrollView();
		
		
		GUI.Label(new Rect(0, 580 ,  430, 70),"coins: "+this.game.score.ToString(), GUI.skin.customStyles[2]);
				
		GUI.EndGroup();
			 
		// The MENU button sits outside the centred group and is anchored to the bottom-right
		// corner of the screen.
		if(GUI.Button(GUISizer.pivot(
									GUISizer.Pivot.BOTTOM_RIGHT,
									new Rect(Screen.width - 5, Screen.height - 5, 150, 100)
									),"MENU"))
		{
			this.showGUIByName("Menu");				
		}

	}


	/// <summary>
	/// Reads only the first touch and acts only while it is in the Moved phase. type 0 changes the
	/// vertical scroll (scrollSize), type 1 the horizontal scroll (scrollSize2).
	/// </summary>
	void touchDrag(UIProperties prop, int type = 0){

		
		if(Input.touchCount > 0)
		{		
			if(type == 0)
			{
				prop.touch = Input.touches[0];						
				if (prop.touch.phase == TouchPhase.Moved)
				{
	            	// The vertical scroll offset is increased by the touch's vertical movement.
	            	prop.scrollSize.y += prop.touch.deltaPosition.y;
	        	}
			}
			
			if(type == 1)
			{
				prop.touch2 = Input.touches[0];						
				if (prop.touch2.phase == TouchPhase.Moved)
				{
	            	// Touch x and the scroll offset both grow rightward, so subtracting the delta
	            	// moves the content along with the finger.
	            	prop.scrollSize2.x -= prop.touch2.deltaPosition.x;	            
	        	}
			}
		}
	}
	
	
}
