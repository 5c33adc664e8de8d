/*
 * Checks the start state that saved settings produce, and the menu's start, stop, logo and shop
 * buttons. Object state is read from scene lines and controls from screen lines.
 */
using Xunit;

public class StartAndMenuTests
{
	[Fact]
	public void StartStopsTheSceneShowsTheMenuAndAppliesTheSavedSettings()
	{
		// Saved sound, wallpaper and outfit values, with the wallpaper key spelled walpaper. The
		// scene is checked below for the tuxedo texture, the space wallpaper and sound on.
		Play play = new Play("int sound=1\nint walpaper=3\nint outfit=2\n");
		play.Do("frames 2");

		Assert.Contains("renderer off texture tuxedo", play.Scene("Dummy/Dummy"));
		Assert.Contains("collider off", play.Scene("Coin"));
		Assert.Contains("scale (0.00, 0.00, 0.00)", play.Scene("Coin/CoinObj"));
		Assert.Contains("clip none", play.Scene("Dummy"));
		Assert.Contains("sound on", play.Scene("Game"));
		// Space is the stretched wallpaper: shown once, no tiling.
		Assert.EndsWith("renderer on texture space", play.Scene("Room/Back").Trim());
		// At 1024x768, the point 512,384 is the screen centre.
		Assert.StartsWith("Room/Top (0.00, 1.30, 0.00) at 512,384 scale (3.46, 1.30, 1.00)", play.Scene("Room/Top"));
		Assert.StartsWith("Main Camera (0.00, 1.30, -2.90)", play.Scene("Main Camera"));
		string screen = play.Screen();
		foreach (string control in new[] { "Button [logo]", "Button \"Start Teasing!\"", "Button \"SHOP\"", "Button \"Teasing Scores\"" })
			Assert.Contains(control, screen);

		// A second run with an empty prefs file shows the defaults: crash_test texture on the
		// dummy, tiled bricks wallpaper and sound off.
		Play fresh = new Play();
		fresh.Do("frames 2");
		Assert.Contains("texture crash_test", fresh.Scene("Dummy/Dummy"));
		Assert.Contains("texture bricks tiling (-1.54, -1.15)", fresh.Scene("Room/Back"));
		Assert.Contains("sound off", fresh.Scene("Game"));
	}

	[Fact]
	public void MenuStartsAndStopsTheGameOpensTheShopAndTheSite()
	{
		Play play = new Play();
		play.Do("frames 2");
		play.Click("Start Teasing!", 30);

		string screen = play.Screen();
		Assert.Contains("Label \"coins collected: 0\"", screen);
		Assert.Contains("Box [icon_drag]", screen);
		Assert.Contains("renderer on", play.Scene("Dummy/Dummy"));
		Assert.Contains("clip idle_", play.Scene("Dummy"));
		Assert.DoesNotContain("collider off", play.Scene("Coin"));
		Assert.DoesNotContain("scale", play.Scene("Coin/CoinObj"));

		// The 966 in the text picks the right-edge arrow, and 60 frames pass before MENU is
		// clicked.
		play.Click("Button \"<\" 966", 60);
		play.Click("MENU", 2);
		Assert.Contains("Start Teasing!", play.Screen());
		Assert.Contains("renderer off", play.Scene("Dummy/Dummy"));
		Assert.Contains("collider off", play.Scene("Coin"));

		Assert.Contains("OpenURL: http://studio.example/", play.Click("[logo]"));
		play.Click("SHOP");
		Assert.Contains("Label \"Shop\"", play.Screen());
	}
}
