/*
 * Exercises the game's Facebook flows through a Play session: the login dialog, the order of Graph
 * API calls after login, the saved fbAutoConnect flag that logs in on the next start, a failing
 * graph, the leaderboard, feed posts and a friend's photo placed on the dummy. The FB_GRAPH
 * environment variable points the session at another graph file, and the tests that set it reset
 * it to null in finally so it does not carry over to later tests. loggedIn starts with
 * fbAutoConnect=1 and waits 40 frames, and ordered checks that strings appear in a given order.
 */
using System;
using System.IO;
using Xunit;

public class FacebookTests
{
	private static Play loggedIn(string prefs = "")
	{
		Play play = new Play("int fbAutoConnect=1\n" + prefs);
		play.Do("frames 40");
		return play;
	}

	/// <summary>
	/// Each part is searched from just past the end of the previous match with ordinal comparison,
	/// so parts must appear in order without overlapping; for output "a b a", the parts "b", "a"
	/// pass while "a", "a", "a" fail, and the failure message shows the whole output.
	/// </summary>
	private static void ordered(string output, params string[] parts)
	{
		int at = 0;
		foreach (string part in parts)
		{
			int next = output.IndexOf(part, at, StringComparison.Ordinal);
			Assert.True(next >= 0, "missing in order: " + part + "\n" + output);
			at = next + part.Length;
		}
	}

	[Fact]
	public void LoginDialogLogsInLoadsTheGraphAndTheNextStartLogsInByItself()
	{
		Play play = new Play();
		play.Do("frames 2");
		play.Click("Start Teasing!", 5);
		play.Click("Button [icon_friend_photo]", 1);
		// Without a login, the friend photo button opens a dialog asking for one; closing it with
		// X removes the loading box.
		ordered(play.Screen(), "Box [icon_drag]", "Box \"LOADING\"", "Label \"facebook login required for this feature\"");
		play.Click("Button \"X\"");
		Assert.DoesNotContain("LOADING", play.Screen());

		play = new Play();
		play.Do("frames 2");
		play.Click("Teasing Scores");
		string screen = play.Screen();
		// A fresh session opens the same dialog from the menu, where the Teasing Scores button is
		// listed as disabled behind it.
		ordered(screen, "Button \"Teasing Scores\" 287 559 450x70 disabled", "Box \"LOADING\"", "Label \"facebook login required for this feature\"", "Button [facebook_login]", "Button \"X\"");

		string output = play.Click("Button [facebook_login]", 30);
		// After the login click, permissions are read first and scores last, with the profile and
		// the three friend lists in between, and the flag is saved.
		ordered(output, "FB.API GET /me/permissions", "FB.API GET /me?", "FB.API GET /me/friends?", "FB.API GET /me/invitable_friends?",
			"FB.API GET /me/taggable_friends?", "FB.API GET /YOUR_FACEBOOK_APP_ID/scores?");
		Assert.DoesNotContain("LOADING", play.Screen());
		Assert.Contains("int fbAutoConnect=1", File.ReadAllText(play.prefs));

		Play next = play.Restart();
		// The restart shows LOADING within three frames and makes the same calls within thirty
		// more with no click.
		ordered(next.Do("frames 3\nscreen"), "Box \"LOADING\"");
		ordered(next.Do("frames 30"), "FB.API GET /me/permissions", "FB.API GET /YOUR_FACEBOOK_APP_ID/scores?");
		Assert.DoesNotContain("LOADING", next.Screen());
	}

	[Fact]
	public void LoginWithoutTheGraphFailsClosesTheDialogAndTheGameGoesOn()
	{
		Environment.SetEnvironmentVariable("FB_GRAPH", Path.Combine(Path.GetTempPath(), "no-such-graph.json"));
		try
		{
			Play play = new Play();
			play.Do("frames 2");
			play.Click("Teasing Scores");
			play.Click("Button [facebook_login]", 3);
			// With the graph file missing, the login fails: the dialog closes, the start menu
			// shows again and fbAutoConnect is not saved.
			Assert.DoesNotContain("LOADING", play.Screen());
			Assert.Contains("Button \"Start Teasing!\" 287 359 450x70\n", play.Screen());
			Assert.DoesNotContain("fbAutoConnect", File.ReadAllText(play.prefs));
		}
		finally
		{
			Environment.SetEnvironmentVariable("FB_GRAPH", null);
		}
	}

	[Fact]
	public void LeaderboardSendsTheScoreAndListsPlayersHighestFirst()
	{
		Play play = loggedIn();
		string output = play.Click("Teasing Scores", 10);
		// Opening the leaderboard posts the account's score before it loads the scores again.
		ordered(output, "FB.API POST /me/scores", "FB.API GET /YOUR_FACEBOOK_APP_ID/scores?");
		// Equal scores: the later one loaded goes first; the account is listed at 0, other players
		// at 0 are not.
		string screen = play.Screen();
		ordered(screen, "Label \"Teasing scores\"", "\"1\"", "\"1500\"", "\"Sam Rivers\"", "\"2\"", "\"800\"", "\"Lee Chan\"",
			"\"3\"", "\"800\"", "\"Jo Park\"", "\"4\"", "\"0\"", "\"Alex Morgan\"", "POST SCORE");
		Assert.DoesNotContain("Ria Stone", screen);

		// The first POST SCORE click posts to the feed; the output of the second carries the
		// account's score of 0 in the feed text.
		Assert.Contains("FB.Feed post", play.Click("POST SCORE", 3));
		Assert.Contains("0 Teasing Highscores! / I Just got 0 Teasing Highscore!", play.Click("POST SCORE"));
		play.Click("Button \"MENU\"");
		Assert.Contains("Start Teasing!", play.Screen());
		// Sending getLeaderBoard to the Game object after going back to the menu loads the scores
		// again.
		Assert.Contains("FB.API GET /YOUR_FACEBOOK_APP_ID/scores?", play.Do("send Game getLeaderBoard\nframes 3"));
	}

	[Fact]
	public void PurchaseIsPostedToTheFeedWhenLoggedIn()
	{
		Play play = loggedIn("int coins=500\n");
		play.Click("SHOP");
		play.Click("Toolbar [outfits]");
		// With 500 coins Tuxedo can be bought, and a purchase while logged in also posts to the
		// feed.
		Assert.Contains("FB.Feed post", play.Click("Label \"Tuxedo\""));
	}

	[Fact]
	public void FriendPhotoGoesOnTheHeadIsUploadedTaggedAndCleared()
	{
		Play play = loggedIn();
		play.Click("Start Teasing!", 5);
		play.Click("Button [icon_friend_photo]", 2);
		string screen = play.Screen();
		ordered(screen, "\"Sam Rivers\"", "sam.png]", "\"Jo Park\"", "\"Lee Chan\"", "\"Ria Stone\"", "\"Tess Harlan\"", "tess.png]");

		// Picking Sam sends an app request to id 1002 and loads the picture from a file URL ending
		// in sam.png.
		Assert.Contains("FB.AppRequest request1 to 1002: Teasing Revenge!", play.Click("Label \"Sam Rivers\"", 2));
		Assert.Contains("Box [icon_drag]", play.Screen());
		string head = play.Scene("Dummy/Bone_Main/Bone_Spine1/Bone_Spine2/Bone_Spine3/Bone_Neck/Bone_Head");
		Assert.Contains("renderer on texture file://", play.Scene("FriendPhoto/avatar/Picture"));
		Assert.EndsWith("sam.png", play.Scene("FriendPhoto/avatar/Picture").Trim());
		// Compares the 18 characters from the first '(' of both scene lines, so the photo must sit
		// at the head's position as far as those characters go.
		Assert.StartsWith("FriendPhoto " + head.Substring(head.IndexOf('('), 18), play.Scene("FriendPhoto"));

		// Clicking the photo uploads it; the upload is tagged with Sam's id at x 50, y 55 two
		// frames later, and after 60 more frames the status label is empty.
		Assert.Contains("Label \"UPLOADING PHOTO\"", play.Do("click 180 180\nscreen"));
		string output = play.Do("frames 2\nscreen");
		ordered(output, "FB photo photo2 uploaded: \"Teasing Sam\"", "Label \"PHOTO UPLOADED\"");
		Assert.Contains("FB photo photo2 tagged: [{tag_text:\"\",tag_uid:\"tag_1002\",x:50,y:55}]", play.Do("frames 2"));
		play.Do("frames 60");
		Assert.Contains("Label \"\" 240 124", play.Screen());

		// A click at another point clears the picture by turning its renderer off.
		play.Do("click 180 320\nframes 1");
		Assert.Contains("renderer off", play.Scene("FriendPhoto/avatar/Picture"));
	}

	[Fact]
	public void FriendWhosePictureFailsToLoadIsLeftOutAndTheOthersFillTheList()
	{
		// Copies the pictures into a temporary folder and rewrites graph.json there so Sam's
		// picture names a file that does not exist.
		string dir = Directory.CreateTempSubdirectory().FullName;
		string graph = Path.Combine(AppContext.BaseDirectory, "stubs", "Facebook");
		foreach (string png in Directory.GetFiles(graph, "*.png"))
			File.Copy(png, Path.Combine(dir, Path.GetFileName(png)));
		File.WriteAllText(Path.Combine(dir, "graph.json"), File.ReadAllText(Path.Combine(graph, "graph.json")).Replace("sam.png", "missing.png"));
		Environment.SetEnvironmentVariable("FB_GRAPH", Path.Combine(dir, "graph.json"));
		try
		{
			Play play = loggedIn();
			play.Click("Start Teasing!", 5);
			play.Click("Button [icon_friend_photo]", 2);
			string screen = play.Screen();
			// Sam is left out of the list and Jo Park takes the first row, at 210 157, with the
			// others following in order.
			ordered(screen, "Label \"Jo Park\" 210 157", "\"Lee Chan\"", "\"Ria Stone\"", "\"Tess Harlan\"", "tess.png]");
			Assert.DoesNotContain("Sam Rivers", screen);
		}
		finally
		{
			Environment.SetEnvironmentVariable("FB_GRAPH", null);
		}
	}
}
