using System.Linq;
using Dalvera.Facebook;
using UnityEngine;

/// <summary>
/// Builds the scene as Unity would load it, with the inspector values the scripts read. Start runs
/// in creation order, so Game and Room start before anything moves the camera, and UI last. Art is
/// blank placeholders named for what they show.
/// </summary>
public static class Scene
{
	public static void Build()
	{
		Engine.Reset();

		new GameObject("Main Camera").AddComponent<Camera>();

		GameObject gameObj = new GameObject("Game");
		Game game = gameObj.AddComponent<Game>();
		gameObj.AddComponent<AudioSource>();

		buildRoom();
		buildCoin();
		buildDummy();
		buildWeapons();
		buildUI(game);

		Resources.assets["FacebookSettings"] = new FBSettings();
	}

	private static Texture2D art(string name)
	{
		return new Texture2D(64, 64) { name = name };
	}

	private static Material material(string name)
	{
		return new Material { name = name };
	}

	private static GameObject child(string name, Transform parent, Vector3 localPosition)
	{
		GameObject obj = new GameObject(name);
		obj.transform.parent = parent;
		obj.transform.localPosition = localPosition;
		return obj;
	}

	private static T with<T>(GameObject obj, Material mat = null) where T : Component
	{
		T c = obj.AddComponent<T>();
		if (c is Renderer)
			(c as Renderer).sharedMaterial = mat;
		return c;
	}

	/// <summary>
	/// Walls in the order bottom, top, left, right, back, front, turned to face into the room and
	/// sharing one material; all but the front wall, which the camera looks through, collide.
	/// </summary>
	private static void buildRoom()
	{
		Room room = new GameObject("Room").AddComponent<Room>();
		Material wallpaper = material("wallpaper");
		string[] names = { "Bottom", "Top", "Left", "Right", "Back", "Front" };
		Vector3[] turns = { new Vector3(90, 0, 0), new Vector3(-90, 0, 0), new Vector3(0, -90, 0), new Vector3(0, 90, 0), Vector3.zero, new Vector3(0, 180, 0) };
		room.walls = new Transform[6];
		for (int i = 0; i < 6; i++)
		{
			GameObject wall = child(names[i], room.transform, Vector3.zero);
			wall.transform.localRotation = Quaternion.Euler(turns[i]);
			with<Renderer>(wall, wallpaper);
			if (i < 5)
				with<Collider>(wall).size = new Vector3(1, 1, 0.02f);
			room.walls[i] = wall.transform;
		}
	}

	/// <summary>
	/// The trigger spans the room's depth and is wide enough that an arm held over the coin's screen
	/// point touches it wherever the coin appears (the head, in all but the low back corners): a held
	/// limb keeps its grab distance from the camera and no other part of the body swings after it, so
	/// towards the room's low back corners it passes in front of and beside a smaller trigger.
	/// </summary>
	private static void buildCoin()
	{
		GameObject obj = new GameObject("Coin");
		Coin coin = obj.AddComponent<Coin>();
		coin.labelColors = new[] { Color.white, new Color(1, 0.9f, 0.2f), new Color(1, 0.5f, 0.1f), new Color(1, 0.2f, 0.2f) };
		Collider trigger = with<Collider>(obj);
		trigger.isTrigger = true;
		trigger.size = new Vector3(0.5f, 0.5f, 1.7f);
		GameObject coinObj = child("CoinObj", obj.transform, Vector3.zero);
		with<Renderer>(coinObj, material("coin"));
		with<ParticleSystem>(coinObj).startLifetime = 1;
		with<TextMesh>(child("Label", obj.transform, Vector3.zero));
		with<TextMesh>(child("LabelTimer", obj.transform, new Vector3(0, -0.3f, 0)));
	}

	private static AnimationClip clip(string name, float length)
	{
		AnimationClip c = new AnimationClip { name = name };
		c.SetCurve("Bone_Main", typeof(Transform), "localPosition.y", AnimationCurve.Linear(0, 0.55f, length, 0.55f));
		return c;
	}

	private static Transform bone(string name, Transform parent, Vector3 localPosition, Vector3 size)
	{
		GameObject obj = child(name, parent, localPosition);
		with<Rigidbody>(obj).isKinematic = true;
		with<Collider>(obj).size = size;
		return obj.transform;
	}

	/// <summary>
	/// A ragdoll of ten bones standing mid-room, each with a kinematic body and a box.
	/// </summary>
	private static void buildDummy()
	{
		GameObject obj = new GameObject("Dummy");
		Dummy dummy = obj.AddComponent<Dummy>();
		dummy.animations = new RagdollAnimator.Animations
		{
			idleAnimations = new[] { clip("idle_breathe", 3), clip("idle_look_around", 4) },
			reactionAnimations = new[] { clip("reaction_shake_off", 2) },
			restoreAnimations = new[] { clip("restore_get_up", 2.5f) }
		};
		with<SkinnedMeshRenderer>(child("Dummy", obj.transform, Vector3.zero), material("outfit"));
		Transform main = bone("Bone_Main", obj.transform, new Vector3(0, 0.55f, 0), new Vector3(0.3f, 0.2f, 0.2f));
		Transform spine = main;
		foreach (string name in new[] { "Bone_Spine1", "Bone_Spine2", "Bone_Spine3" })
			spine = bone(name, spine, new Vector3(0, 0.12f, 0), new Vector3(0.28f, 0.12f, 0.18f));
		Transform neck = bone("Bone_Neck", spine, new Vector3(0, 0.1f, 0), new Vector3(0.08f, 0.08f, 0.08f));
		bone("Bone_Head", neck, new Vector3(0, 0.12f, 0), new Vector3(0.2f, 0.2f, 0.2f));
		bone("Bone_ArmL", spine, new Vector3(-0.3f, 0, 0), new Vector3(0.35f, 0.08f, 0.08f));
		bone("Bone_ArmR", spine, new Vector3(0.3f, 0, 0), new Vector3(0.35f, 0.08f, 0.08f));
		bone("Bone_LegL", main, new Vector3(-0.1f, -0.28f, 0), new Vector3(0.1f, 0.5f, 0.1f));
		bone("Bone_LegR", main, new Vector3(0.1f, -0.28f, 0), new Vector3(0.1f, 0.5f, 0.1f));
	}

	private static GameObject prefab(string name, params System.Type[] components)
	{
		GameObject obj = new GameObject(name);
		foreach (System.Type type in components)
		{
			Component c = obj.AddComponent(type);
			if (c is Renderer)
				(c as Renderer).sharedMaterial = material(name.ToLower());
		}
		return obj;
	}

	/// <summary>
	/// The tools' prefabs are kept out of the scene until instantiated.
	/// </summary>
	private static void buildWeapons()
	{
		Weapons weapons = new GameObject("Weapons").AddComponent<Weapons>();
		weapons.fireWeaponObject = prefab("Fire", typeof(ParticleSystem));
		weapons.fireWeaponObject.GetComponent<ParticleSystem>().startLifetime = 1;

		weapons.grenadeWeaponObject = prefab("Grenade", typeof(Rigidbody), typeof(Collider), typeof(Renderer), typeof(ParticleSystem));
		weapons.grenadeWeaponObject.GetComponent<Collider>().size = new Vector3(0.1f, 0.1f, 0.1f);
		weapons.grenadeWeaponObject.GetComponent<ParticleSystem>().startLifetime = 2;

		weapons.drillWeaponObject = prefab("Drill", typeof(Renderer));
		with<Renderer>(child("DrillNose", weapons.drillWeaponObject.transform, new Vector3(0, 0, 0.2f)), material("drill_nose"));

		// The pivot is on the Ignore Raycast layer, so the rope's own end never blocks its ray.
		weapons.resinRopeObject = prefab("RopePivot", typeof(Renderer), typeof(Rigidbody), typeof(Collider));
		weapons.resinRopeObject.GetComponent<Collider>().size = new Vector3(0.05f, 0.05f, 0.05f);
		weapons.resinRopeObject.layer = 2;

		weapons.ballWeaponObject = prefab("Ball", typeof(Renderer), typeof(Rigidbody), typeof(Collider));
		weapons.ballWeaponObject.GetComponent<Collider>().size = new Vector3(0.15f, 0.15f, 0.15f);

		weapons.friendPhotoObject = prefab("FriendPhoto");
		GameObject avatar = child("avatar", weapons.friendPhotoObject.transform, new Vector3(0, 0, -0.11f));
		with<Renderer>(child("Picture", avatar.transform, Vector3.zero), material("friend_picture"));
		with<Renderer>(child("Frame", avatar.transform, Vector3.zero), material("photo_frame"));
		weapons.friendPhotoStyles = new[] { "camera", "clear", "watermark", "uploading" }.Select(n => new GUIStyle { name = n }).ToArray();
		foreach (GameObject obj in new[] { weapons.fireWeaponObject, weapons.grenadeWeaponObject, weapons.drillWeaponObject, weapons.resinRopeObject, weapons.ballWeaponObject, weapons.friendPhotoObject })
			Engine.prefab(obj);
	}

	private static ShopItems item(int id, string name, int price, string description, bool stretch = false)
	{
		string art = name.ToLower().Replace(' ', '_');
		return new ShopItems { id = id, Name = name, price = price, description = description, bought = price == 0, img = Scene.art("icon_" + art), texture = Scene.art(art), stretch = stretch };
	}

	private static UIProperties screen(string name, bool enabled, params string[] toolbar)
	{
		UIProperties props = new UIProperties { Name = name, enabled = enabled, img = new[] { art("logo") }, toolbarImg = toolbar.Select(art).ToArray() };
		props.resetUI();
		return props;
	}

	/// <summary>
	/// The weapons stand in Game.setCurrentWeapon's order; wallpapers and outfits have ids from 1,
	/// and id 1 is free. The Game screen is entry 2, the one loadGame marks the current items on.
	/// </summary>
	private static void buildUI(Game game)
	{
		UI ui = new GameObject("UI").AddComponent<UI>();
		ui.game = game;
		ui.skin = new GUISkin
		{
			customStyles = new[] { "menu_button", "title", "coins", "item_name", "item_description", "icon_button", "locked", "selected",
				"score", "close", "price", "owned", "menu", "store_button" }.Select(n => new GUIStyle { name = n }).ToArray()
		};
		ui.fbUIProperties = new FacebookUIProperties
		{
			loginButton = art("facebook_login"),
			playButton = art("play_on_facebook"),
			dialogBox = new GUIStyle(), dialogLabel = new GUIStyle(), dialogClose = new GUIStyle(), loaidngBlendStyle = new GUIStyle(),
			labelStyle = new GUIStyle(), numberStyle = new GUIStyle(), backgroundStyle = new GUIStyle()
		};
		ui.facebookTextures = new[] { art("facebook"), art("leaderboard") };
		ui.storeTextures = new[] { art("app_store"), art("google_play"), art("facebook_canvas") };
		ui.uiProps = new[]
		{
			screen("Menu", true),
			screen("Shop", false, "weapons", "wallpapers", "outfits"),
			screen("Game", false, "wallpapers", "outfits", "shop", "sound_on", "sound_off", "facebook", "scores", "camera", "clear", "reset", "locked"),
			screen("Scores", false)
		};
		ui.shopItems = new[]
		{
			new ShopItemsDB { name = "weapons", items = new[] {
				item(1, "Drag", 0, "Grab a limb and fling the dummy around."),
				item(2, "Friend Photo", 0, "Put a friend's face on the dummy."),
				item(3, "Punch", 0, "A good old punch."),
				item(4, "Burn", 0, "Set the dummy on fire."),
				item(5, "Rubber Ropes", 100, "Tie the dummy to the walls."),
				item(6, "Grenade", 200, "Three seconds, then boom."),
				item(7, "Drill", 300, "Bore into the dummy."),
				item(8, "Ball", 150, "Bounce balls off the dummy.") } },
			new ShopItemsDB { name = "wallpapers", items = new[] {
				item(1, "Bricks", 0, "Plain brick walls."),
				item(2, "Wood", 100, "Warm wooden planks."),
				item(3, "Space", 250, "One big view of space.", true) } },
			new ShopItemsDB { name = "outfits", items = new[] {
				item(1, "Crash Test", 0, "The classic yellow and black."),
				item(2, "Tuxedo", 200, "Dressed for the occasion."),
				item(3, "SCP-173", 300, "Don't blink."),
				item(4, "Slenderman", 400, "Tall, thin and faceless.") } }
		};
	}
}
