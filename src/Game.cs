/*
 * Top-level scene controller. On Start it finds the room, coin, dummy and weapons, builds the
 * drag, rope and friend-photo helpers, initialises them and leaves the game stopped. Each frame it
 * updates the coin and routes input to the selected tool, then lets the dummy recover from
 * dragging. Public methods start or stop play, pick weapons by index, set textures, toggle sound
 * and expose scores.
 */
using UnityEngine;

public class Game : MonoBehaviour {

	public Weapons _weapons;

	private Dummy _dummy;
	private RagdollDrag _dragger;
	private ResinRope _resinRope;
	private FriendPhoto _friendPhoto;

	private Coin _coin;
	private Room _room;
	
	
	private void Start()
    {
        // Sound starts off; enableSound switches it on.
        gameObject.GetComponent<AudioSource>().enabled = false;
			
		Application.targetFrameRate = 60;

			_room = FindObjectOfType<Room>();
			_coin = FindObjectOfType<Coin>();
			_dummy = FindObjectOfType<Dummy>();
			_weapons = FindObjectOfType<Weapons>();

			// The dragger must exist before it is given to the dummy, and initDummy creates the
			// animator that actions later reads through ragdollAnimator.
			_dragger = RagdollDrag.InitRagdoll();
			_friendPhoto = FriendPhoto.CreateFriendPhoto(_weapons.friendPhotoObject,_weapons.friendPhotoStyles,_dummy);
			_resinRope = ResinRope.InitResinRope(_weapons.resinRopeObject,_dummy);

			_weapons.InitWeapons(_dummy.transform);
			_dummy.ragdollDragger = _dragger;

			_dummy.initDummy();
			// The coin needs room bounds before it can place itself.
			_coin.initCoin(_room.getRoomSize(2.25f, null));

			stopGame();
		}
		
		public void getLeaderBoard(){
			GameManager.instance.fbManager.getScores();
		}
		
		private void Update()
		{
			_coin.updateCoin();

			
			actions();
		}
		
		
		//processing actions
		private void actions()
		{
			//friend photo
			if(_friendPhoto != null)
			{
				if(_weapons.tools == Weapons.ToolEnums.FRIENDPHOTO)
					_friendPhoto.updateFriendPhoto(true);
				else
					_friendPhoto.updateFriendPhoto(false);
			}

			if(_weapons.tools != Weapons.ToolEnums.NONE)
			{
				if(_weapons.tools == Weapons.ToolEnums.DRAG)
					_dragger.UpdateRagdoll(true);
				
				// Every tool except the rope goes through updateWeapons, and a true result makes
				// the dummy draggable.
				if(_weapons.tools == Weapons.ToolEnums.RESINROPE)
					_resinRope.UpdateResinRope();
				else if(_weapons.updateWeapons())
					_dummy.makeDraggable();
				
				// Ropes and the drag timer update whenever any tool is active, not only the rope
				// or drag tool.
				_resinRope.updateRopes();
				_dragger.updateTimer(false);
			}
			
			// Once dragTime reaches 2.5, the animator pulls the ragdoll back into animation.
			if(_dummy.gameObject.activeSelf && _dummy.ragdollAnimator != null)
				_dummy.ragdollAnimator.restoreFromDrag(_dragger.dragTime,2.5f);
		}
		
		/// <summary>
		/// Maps indices 0–7 to tools; any other value keeps the current tool.
		/// </summary>
		public void setCurrentWeapon(int value)
		{
			switch(value)
			{
			case 0:
				_weapons.tools = Weapons.ToolEnums.DRAG;
				break;
			case 1:
				_weapons.tools = Weapons.ToolEnums.FRIENDPHOTO;
				break;
			case 2:
				_weapons.tools = Weapons.ToolEnums.PUNCH;
				break;
			case 3:
				_weapons.tools = Weapons.ToolEnums.BURN;
				break;
			case 4:
				_weapons.tools = Weapons.ToolEnums.RESINROPE;
				break;
			case 5:
				_weapons.tools = Weapons.ToolEnums.GRENADE;
				break;
			case 6:
				_weapons.tools = Weapons.ToolEnums.DRILL;
				break;
				case 7:
				_weapons.tools = Weapons.ToolEnums.BALL;
				break;
			}
			
		}
		
		public void setWalpaper(Texture2D texture,bool stretch)
		{
			_room.setTexture(texture,stretch);
		}
		
		public void setDummyTexture(Texture2D texture)
		{
			_dummy.setTexture(texture);
		}
		
		public void resetWeapons()
		{
			_resinRope.destroyRopes();
			_weapons.resetWeapons();
		}
		
	public void startGame(){
		resetWeapons();
		_weapons.tools = Weapons.ToolEnums.DRAG;
		_coin.hideCoin(false);
		_dummy.enableDummy(true);
	}
	/// <summary>
	/// Stopping also clears the chosen friend, which startGame does not restore.
	/// </summary>
	public void stopGame()
	{
		resetWeapons();
		_weapons.tools = Weapons.ToolEnums.NONE;
		_coin.hideCoin(true, false);
		_dummy.enableDummy(false);
		_friendPhoto.clearUser();
	}
	
	public void updateHighscore(){
		_coin.loadTotalScores();
	}
	
	public void updateCoin(int amount){
		_coin.updateCoinWithValue(amount);
	}

	public void testScores(){
		_coin.updateScore(100000);
	}

	public void enableSound(bool enable){
		gameObject.GetComponent<AudioSource>().enabled = enable;
	}

	public bool soundEnabled(){
		return gameObject.GetComponent<AudioSource>().enabled;
	}

	public FriendPhoto friendPhoto{get{return _friendPhoto;}}

	public int score{get{return _coin.coins;}}
	
	public int totalScore{get{return _coin.totalCoins;}}

}
