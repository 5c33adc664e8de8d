/*
 * Drives the whole scene through Play to check the platform side: which ad kind a run shows, the
 * URLs the game manager's link messages open, the layout on a 2048x1536 screen, and saving coins
 * through the test scoring message. Each test builds its own Play, so each gets a fresh scene and
 * a prefs file of its own.
 */
using System.IO;
using Xunit;

public class PlatformTests
{
	[Fact]
	public void InterstitialIsCachedAndShownFromShopFirstWeaponAndReset()
	{
		Play play = new Play();
		// With the default seed 0, no banner line is printed in the first two frames. The next
		// test shows that seed 3 gives the banner instead.
		Assert.DoesNotContain("Banner", play.Do("frames 2"));
		const string shown = "Interstitial ad shows: YOUR_ANDROID_INTERSTITIAL_AD_UNIT_ID";
		Assert.Contains(shown, play.Click("SHOP"));
		play.Click("Button \"MENU\"");
		play.Click("Start Teasing!", 5);
		// The same interstitial line is expected when a weapon icon is picked and when reset is
		// pressed, not only when the shop opens.
		Assert.Contains(shown, play.Click("Button [icon_drag]"));
		Assert.Contains(shown, play.Click("Button [reset]"));
	}

	[Fact]
	public void BannerShowsWhenCreatedAndTheAdButtonsShowNothing()
	{
		Play play = new Play(seed: 3);
		Assert.Contains("Banner ad shows: YOUR_ANDROID_BANNER_AD_UNIT_ID at BottomCenter", play.Do("frames 2"));
		string output = play.Click("SHOP");
		play.Click("Button \"MENU\"");
		play.Click("Start Teasing!", 5);
		output += play.Click("Button [icon_drag]") + play.Click("Button [reset]");
		// Output from all three clicks is gathered first, so one check proves that none of them
		// printed an ad.
		Assert.DoesNotContain("ad shows", output);
	}

	[Fact]
	public void LinksOpenTheirUrlsOnAndroid()
	{
		Play play = new Play();
		play.Do("frames 2");
		string output = play.Do("send _gameManager goToPlayStore\nsend _gameManager goToAppStore\nsend _gameManager goToFacebook\n" +
			"send _gameManager goToFBCanvas\nsend _gameManager goToTwitter\nsend _gameManager rateURL");
		// Carriage returns are stripped so the exact comparison holds whatever newline the console
		// writes. rateURL is expected to open the same store page as goToPlayStore.
		Assert.Equal("OpenURL: https://play.google.com/store/apps/details?id=com.examplestudio.game\n" +
			"OpenURL: https://itunes.apple.com/us/app/example-game/id000000000\n" +
			"OpenURL: https://www.facebook.com/examplestudio\n" +
			"OpenURL: https://apps.facebook.com/example_game\n" +
			"OpenURL: https://twitter.com/examplestudio\n" +
			"OpenURL: https://play.google.com/store/apps/details?id=com.examplestudio.game\n", output.Replace("\r", string.Empty));
	}

	[Fact]
	public void ScreensScaleToTwiceTheSizeAndTheRightPanelStillWorks()
	{
		Play play = new Play(width: 2048, height: 1536);
		play.Do("frames 2");
		Assert.Contains("Button \"Start Teasing!\" 574 718 900x140", play.Screen());
		play.Click("Start Teasing!", 5);
		Assert.Contains("Label \"coins: 0\" 330 144 1718x180", play.Screen());
		// The text includes the x position so the right-edge arrow is picked. 1932 is twice the
		// 966 used at 1024x768.
		play.Click("Button \"<\" 1932", 60);
		string screen = play.Screen();
		foreach (string button in new[] { "Button [wallpapers] 1869 40 160x160", "Button [outfits] 1869 220 160x160", "Button [sound_off] 1869 580 160x160", "Button \"MENU\" 1869 1300 160x160" })
			Assert.Contains(button, screen);
		play.Click("Button [sound_off]");
		Assert.Contains("sound on", play.Scene("Game"));
		play.Click("Button \"MENU\"");
		Assert.Contains("Button \"SHOP\" 574 918 900x140", play.Screen());
	}

	[Fact]
	public void TestScoresScoresThroughTheComboAndSaves()
	{
		Play play = new Play();
		play.Do("frames 2");
		play.Click("Start Teasing!", 2);
		play.Do("send Game testScores\nframes 1\nsend Game testScores\nframes 1");
		Assert.Contains("\"coins collected: 300000\"", play.Screen());
		Assert.Contains("COMBO X 3", play.Scene("Coin/LabelTimer"));
		Assert.Contains("int coins=300000\nint totalScoins=300000", File.ReadAllText(play.prefs));
	}
}
