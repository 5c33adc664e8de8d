/*
 * Exercises the coin economy through a scripted Play session: commands such as frames, press,
 * move, release and click drive the game, and the assertions read back the text of scene objects,
 * of the screen and of the saved prefs file. The helpers chain in a fixed order: started launches
 * a seeded game past the menu, collect holds a dummy limb on the coin, and respawn first drops
 * that limb and then waits for the coin to come back. Other tests cover the ball, the shop, the
 * in-game panel and the sound button, and each checks that its choice is kept in the prefs file.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class EconomyTests
{
	/// <summary>
	/// Takes the text between the first '(' and the first ')' of a scene line and parses it as x, y
	/// and z, so "(0.5, 1.2, -0.1)" gives (0.5, 1.2, -0.1); the invariant culture keeps the dot a
	/// decimal point whatever the machine's locale.
	/// </summary>
	private static Vector3 position(string sceneLine)
	{
		string[] p = sceneLine.Substring(sceneLine.IndexOf('(') + 1, sceneLine.IndexOf(')') - sceneLine.IndexOf('(') - 1).Split(',');
		return new Vector3(float.Parse(p[0], CultureInfo.InvariantCulture), float.Parse(p[1], CultureInfo.InvariantCulture), float.Parse(p[2], CultureInfo.InvariantCulture));
	}

	/// <summary>
	/// The game started; with seed 2 the coin keeps appearing where the dragged limbs reach it.
	/// </summary>
	private static Play started(string prefs = "", int seed = 0)
	{
		Play play = new Play(prefs, seed);
		play.Do("frames 2");
		play.Click("Start Teasing!", 30);
		return play;
	}

	/// <summary>
	/// Drags a limb onto the coin; drop then leaves it below the floor, where no coin appears.
	/// </summary>
	private static void collect(Play play, string limb)
	{
		// The limb is pressed and moved onto the coin but not released, so it stays held until
		// drop; the one frame lets the pickup register before the caller asserts.
		play.Do(Play.Point("press", play.At("Dummy/Bone_Main/" + limb)) + Play.Point("move", play.At("Coin")) + "frames 1");
	}

	private static void drop(Play play)
	{
		play.Do("move 512 760\nrelease 512 760");
	}

	/// <summary>
	/// Frames until the coin shows again.
	/// </summary>
	private static int respawn(Play play)
	{
		drop(play);
		// Counts in steps of six frames while the coin's collider is off, so the result is only as
		// fine as six frames: if the collider is back after three rounds, this returns 2 + 18 =
		// 20.
		int frames = 2;
		for (; play.Scene("Coin").Contains("collider off"); frames += 6)
			play.Do("frames 6");
		return frames;
	}

	[Fact]
	public void CoinScoresWithAComboInTheRoomAndIsSaved()
	{
		Play play = started(seed: 2);
		Vector3 before = position(play.Scene("Coin"));
		collect(play, "Bone_Spine1/Bone_Spine2/Bone_Spine3/Bone_ArmR");
		// The first pickup shows 10 and starts the combo at two with its timer already running.
		Assert.Contains("text \"10\"", play.Scene("Coin/Label"));
		Assert.Contains("text \"COMBO X 2\\n9.983\"", play.Scene("Coin/LabelTimer"));
		Assert.Contains("collider off", play.Scene("Coin"));
		Assert.Contains("particles on", play.Scene("Coin/CoinObj"));

		int frames = respawn(play);
		Assert.InRange(frames, 60, 246);
		Vector3 after = position(play.Scene("Coin"));
		Assert.NotEqual(before, after);
		Assert.InRange(after.x, -1.53f, 1.53f);
		Assert.InRange(after.y, 0.2f, 1.1f);
		Assert.InRange(after.z, -0.45f, 0.45f);

		// Each pickup inside the combo adds ten more to its label, so three pickups give 10 + 20 +
		// 30 = 60 coins, which both the screen and the saved coins and totalScoins must show; the
		// third pickup raises the combo to four.
		collect(play, "Bone_Spine1/Bone_Spine2/Bone_Spine3/Bone_ArmL");
		Assert.Contains("text \"20\"", play.Scene("Coin/Label"));
		respawn(play);
		collect(play, "Bone_LegR");
		Assert.Contains("text \"30\"", play.Scene("Coin/Label"));
		Assert.Contains("COMBO X 4", play.Scene("Coin/LabelTimer"));
		string screen = play.Screen();
		Assert.Contains("\"coins collected: 60\"", screen);
		Assert.Contains("\"coins: 60\"", screen);
		Assert.Contains("int coins=60\nint totalScoins=60", File.ReadAllText(play.prefs));
	}

	[Fact]
	public void ComboEndsTenSecondsAfterThePickup()
	{
		Play play = started(seed: 2);
		collect(play, "Bone_Spine1/Bone_Spine2/Bone_Spine3/Bone_ArmR");
		drop(play);
		// After the pickup frame and the drop, 596 more frames leave the timer just above zero;
		// two frames later it is blank and the combo has ended, so the next pickup counts 10 again
		// and restarts at COMBO X 2.
		play.Do("frames 596");
		Assert.Contains("text \"COMBO X 2\\n0.0", play.Scene("Coin/LabelTimer"));
		play.Do("frames 2");
		Assert.Contains("text \"\"", play.Scene("Coin/LabelTimer"));
		respawn(play);
		collect(play, "Bone_Spine1/Bone_Spine2/Bone_Spine3/Bone_ArmL");
		Assert.Contains("text \"10\"", play.Scene("Coin/Label"));
		Assert.Contains("COMBO X 2", play.Scene("Coin/LabelTimer"));
	}

	[Fact]
	public void CoinAppearingOnTheStandingDummyIsCollectedOnceForTen()
	{
		// With seed 5 the coin appears where the standing dummy already touches it, so it is taken
		// during the frames of started with no input; the totals of 10 show it counted once and
		// not on every frame of contact.
		Play play = started(seed: 5);
		Assert.Contains("collider off", play.Scene("Coin"));
		Assert.Contains("COMBO X 2", play.Scene("Coin/LabelTimer"));
		Assert.Contains("\"coins collected: 10\"", play.Screen());
		Assert.Contains("int coins=10\nint totalScoins=10", File.ReadAllText(play.prefs));
	}

	[Fact]
	public void BallTouchingTheCoinDoesNotCollectIt()
	{
		// The saved shopItems marks weapon 8 with the -1 flag, the same flag outfit 2 gets on
		// purchase in the shop test; the swipe and the ball icon then let a click put a ball on
		// the coin, which must exist yet leave the coin's collider on and the coins at 0.
		Play play = started("string shopItems=weapons=1-1,2-1,3-1,4-1,5-0,6-0,7-0,8-1|wallpapers=1-1,2-0,3-0|outfits=1-1,2-0,3-0,4-0\n");
		play.Do("swipe 50 400 0 200");
		play.Click("Button [icon_ball]", 2);
		play.Do(Play.Point("click", play.At("Coin")));
		Assert.Contains("Ball (", play.Do("scene"));
		Assert.DoesNotContain("collider off", play.Scene("Coin"));
		Assert.Contains("\"coins: 0\"", play.Screen());
	}

	[Fact]
	public void ShopBuysWhatTheCoinsCoverEquipsOwnedItemsAndKeepsThemAfterARestart()
	{
		Play play = new Play("int coins=250\n");
		play.Do("frames 2");
		play.Click("SHOP");
		play.Click("Toolbar [outfits]");
		string screen = play.Screen();
		// Starting from 250 coins, the outfits tab lists a free item and prices of 200 and 300.
		foreach (string text in new[] { "Toolbar [weapons]", "Toolbar(on) [outfits]", "\"free\"", "\"price: 200\"", "\"price: 300\"", "\"coins: 250\"" })
			Assert.Contains(text, screen);

		string saved = File.ReadAllText(play.prefs);
		// Clicking SCP-173 changes neither the coins nor a byte of the prefs file, so nothing is
		// bought or saved.
		play.Click("Label \"SCP-173\"");
		Assert.Contains("\"coins: 250\"", play.Screen());
		Assert.Equal(saved, File.ReadAllText(play.prefs));

		play.Click("Label \"Tuxedo\"");
		Assert.Contains("\"coins: 50\"", play.Screen());
		Assert.Contains("\"purchased\"", play.Screen());
		Assert.Contains("texture tuxedo", play.Scene("Dummy/Dummy"));
		// Buying Tuxedo leaves 250 - 200 = 50 coins, flips outfit 2 from 2-0 to 2-1 and equips it
		// as outfit=2; carriage returns are stripped so the comparison holds with either line
		// ending.
		Assert.Equal("int coins=50\nstring shopItems=weapons=1-1,2-1,3-1,4-1,5-0,6-0,7-0,8-0|wallpapers=1-1,2-0,3-0|outfits=1-1,2-1,3-0,4-0\nint outfit=2\n",
			File.ReadAllText(play.prefs).Replace("\r", string.Empty));

		play.Click("Label \"Crash Test\"");
		Assert.Contains("texture crash_test", play.Scene("Dummy/Dummy"));

		// The purchase and the remaining 50 coins must still show in the shop after the restart.
		Play next = play.Restart();
		next.Do("frames 2");
		next.Click("SHOP");
		next.Click("Toolbar [outfits]");
		Assert.Contains("\"purchased\"", next.Screen());
		Assert.Contains("\"coins: 50\"", next.Screen());
	}

	[Fact]
	public void GamePanelPutsOnOwnedWallpapersAndOutfitsAndSavesThem()
	{
		// The saved shopItems owns wallpapers 1 and 3 and outfits 1 and 2, so the wallpapers page
		// shows two icons and a locked box for the one not owned.
		Play play = started("string shopItems=weapons=1-1,2-1,3-1,4-1,5-0,6-0,7-0,8-0|wallpapers=1-1,2-0,3-1|outfits=1-1,2-1,3-0,4-0\n");
		play.Click("Button \"<\" 966", 60);
		play.Click("Button [wallpapers]");
		string screen = play.Screen();
		Assert.Contains("Box [icon_bricks]", screen);
		Assert.Contains("Box [icon_wood]", screen);
		Assert.Contains("Box [locked] 544 10", screen);

		play.Click("Button [icon_space]");
		Assert.EndsWith("renderer on texture space", play.Scene("Room/Left").Trim());
		Assert.Contains("Box [icon_space]", play.Screen());
		play.Click("Button [icon_bricks]");
		Assert.Contains("texture bricks tiling (-1.54, -1.15)", play.Scene("Room/Left"));
		// The last wallpaper chosen is space, which is saved as walpaper=3 and shows on the room's
		// back wall after the restart.
		play.Click("Button [icon_space]");

		play.Click("Button [outfits]");
		play.Click("Button [icon_tuxedo]");
		Assert.Contains("texture tuxedo", play.Scene("Dummy/Dummy"));
		Assert.Contains("int walpaper=3\nint outfit=2", File.ReadAllText(play.prefs));

		Play next = play.Restart();
		next.Do("frames 2");
		Assert.Contains("texture tuxedo", next.Scene("Dummy/Dummy"));
		Assert.EndsWith("renderer on texture space", next.Scene("Room/Back").Trim());
	}

	[Fact]
	public void SoundButtonTurnsTheSoundOnAndOffAndSavesIt()
	{
		// Sound starts off here; each click flips the Game object's sound state and rewrites the
		// saved sound flag, 1 for on and 0 for off.
		Play play = started();
		play.Click("Button \"<\" 966", 60);
		play.Click("Button [sound_off]");
		Assert.Contains("sound on", play.Scene("Game"));
		Assert.Contains("Button [sound_on]", play.Screen());
		Assert.Contains("int sound=1", File.ReadAllText(play.prefs));
		play.Click("Button [sound_on]");
		Assert.Contains("sound off", play.Scene("Game"));
		Assert.Contains("int sound=0", File.ReadAllText(play.prefs));
	}
}
