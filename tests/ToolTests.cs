/*
 * Exercises each weapon on the dummy. The with helper starts a run where every shop item is
 * bought, starts the game and picks a tool icon. Each test then feeds press, move, release and
 * click commands at bone positions read from scene lines, and inspects or counts scene objects
 * after set numbers of frames. Frames convert to seconds at 60 a second, the rate the drill check
 * uses.
 */
using System;
using System.Linq;
using Xunit;

public class ToolTests
{
	private const string Spine3 = "Dummy/Bone_Main/Bone_Spine1/Bone_Spine2/Bone_Spine3";
	private const string ArmR = Spine3 + "/Bone_ArmR", ArmL = Spine3 + "/Bone_ArmL", Spine1 = "Dummy/Bone_Main/Bone_Spine1";
	/// <summary>
	/// Every weapon entry ends in -1, while only the first wallpaper and the first outfit do.
	/// </summary>
	private const string Bought = "string shopItems=weapons=1-1,2-1,3-1,4-1,5-1,6-1,7-1,8-1|wallpapers=1-1,2-0,3-0|outfits=1-1,2-0,3-0,4-0\n";

	/// <summary>
	/// The game started with every tool bought and the tool picked from the left column.
	/// </summary>
	private static Play with(string icon)
	{
		Play play = new Play(Bought);
		play.Do("frames 2");
		play.Click("Start Teasing!", 5);
		// The ball icon gets a swipe at x 50 before it is clicked, as the reset test also does
		// before picking it.
		if (icon == "[icon_ball]")
			play.Do("swipe 50 400 0 200");
		play.Click("Button " + icon, 2);
		return play;
	}

	private static int count(Play play, string text)
	{
		return play.Do("scene").Split('\n').Count(l => l.Contains(text));
	}

	private static string dummy(Play play)
	{
		// Joins every Dummy line together, so one equality shows that nothing on the dummy
		// changed.
		return string.Join("\n", play.Do("scene").Split('\n').Where(l => l.StartsWith("Dummy")));
	}

	[Fact]
	public void DragMovesTheLimbThenTheDummyIsAnimatedBackIntoItsPose()
	{
		Play play = with("[icon_drag]");
		play.Do(Play.Point("press", play.At(ArmR)) + "move 650 400\nframes 2");
		Assert.Contains("at 650,400 body loose velocity (0.00, 0.00, 0.00) drag 10", play.Scene(ArmR));
		Assert.Contains("body loose", play.Scene("Dummy/Bone_Main/Bone_LegL"));
		Assert.Contains("clip none", play.Scene("Dummy"));

		// After release, the limb's drag drops to 0. Then 150, 240 and 220 frames (2.5, 4 and
		// about 3.7 seconds) step through get-up, shake-off and back to an idle clip.
		play.Do("release 650 400\nframes 1");
		Assert.Contains("drag 0", play.Scene(ArmR));
		play.Do("frames 150");
		Assert.Contains("clip restore_get_up clips idle_breathe,idle_look_around,restore_get_up,reaction_shake_off,pos", play.Scene("Dummy"));
		Assert.Contains("body kinematic", play.Scene(ArmR));
		play.Do("frames 240");
		Assert.Contains("clip reaction_shake_off", play.Scene("Dummy"));
		play.Do("frames 220");
		Assert.Contains("clip idle_", play.Scene("Dummy"));
	}

	[Fact]
	public void PunchPushesTheLimbItHitsAndNothingElse()
	{
		Play play = with("[icon_punch]");
		string before = dummy(play);
		// A click at 200,700 hits nothing, so the dummy's lines stay as they were.
		play.Do("click 200 700\nframes 1");
		Assert.Equal(before, dummy(play));

		// No frames follow the click, so only the struck arm has velocity, while the left arm is
		// loose but still.
		play.Do(Play.Point("click", play.At(ArmR)));
		Assert.DoesNotContain("velocity (0.00, 0.00, 0.00)", play.Scene(ArmR));
		Assert.Contains("body loose velocity (0.00, 0.00, 0.00)", play.Scene(ArmL));
	}

	[Fact]
	public void BurnLightsAtMostFivePerPartThirtyMakeTheDummyLooseAndEachGoesAfterEightSeconds()
	{
		Play play = with("[icon_burn]");
		play.Do(Play.Point("press", play.At(ArmR)) + "frames 10");
		// Ten frames of holding on one arm give five fires, the per-part cap, and the arm stays
		// kinematic.
		Assert.Equal(5, count(play, ArmR + "/Fire(Clone)"));
		Assert.Contains("body kinematic", play.Scene(ArmR));

		foreach (string part in new[] { ArmL, Spine1, Spine3 + "/Bone_Neck/Bone_Head", "Dummy/Bone_Main/Bone_LegL", "Dummy/Bone_Main/Bone_LegR" })
			play.Do(Play.Point("move", play.At(part)) + "frames 6");
		// Six parts at five fires each make the thirty that turn the dummy loose.
		Assert.Equal(30, count(play, "/Fire(Clone)"));
		Assert.Contains("body loose", play.Scene(ArmR));

		// 480 frames is eight seconds, after which no fire remains.
		play.Do("release 0 0\nframes 480");
		Assert.Equal(0, count(play, "/Fire(Clone)"));
	}

	[Fact]
	public void RubberRopeIsKeptWhenReleasedOnAWallAndDestroyedOnTheDummy()
	{
		Play play = with("[icon_rubber_ropes]");
		play.Do(Play.Point("press", play.At(ArmR)) + "move 750 500\nrelease 750 500\nframes 1");
		Assert.Contains("at 750,500", play.Scene("ResinRopes/Pivot-B"));
		Assert.Contains("line ", play.Scene("ResinRopes/Pivot-B"));
		Assert.NotNull(play.Scene(ArmR + "/Pivot-A"));
		Assert.Contains("body loose", play.Scene(Spine1));

		// A rope released on the dummy is removed, so both counts stay at the one rope kept on the
		// wall.
		play.Do(Play.Point("press", play.At(ArmL)) + Play.Point("release", play.At(Spine1)) + "frames 1");
		Assert.Equal(1, count(play, "/Pivot-A"));
		Assert.Equal(1, count(play, "ResinRopes/Pivot-B"));
	}

	[Fact]
	public void GrenadeExplodesAfterThreeSecondsAndIsRemovedAfterItsParticles()
	{
		Play play = with("[icon_grenade]");
		play.Do("click 700 200\nframes 1");
		Assert.Null(play.Scene("Grenade(Clone)"));
		play.Do(Play.Point("click", play.At(Spine1)));
		Assert.Contains("renderer on particles off", play.Scene("Grenade(Clone)"));
		// 180 frames is three seconds: the grenade hides, its particles start and the arm is
		// thrown. 120 more frames remove it.
		play.Do("frames 180");
		Assert.Contains("renderer off particles on", play.Scene("Grenade(Clone)"));
		Assert.Contains("body loose", play.Scene(ArmR));
		Assert.DoesNotContain("velocity (0.00, 0.00, 0.00)", play.Scene(ArmR));
		play.Do("frames 120");
		Assert.Null(play.Scene("Grenade(Clone)"));
	}

	[Fact]
	public void DrillShowsWhileHeldFadesOutOverFramesAndLetsGo()
	{
		Play play = with("[icon_drill]");
		play.Do(Play.Point("press", play.At(ArmR)));
		// The nose turns 1000 degrees a second, past 270 too.
		UnityEngine.Transform nose = UnityEngine.Engine.scene.First(go => go.name == "DrillNose").transform;
		for (int i = 0; i < 10; i++)
		{
			UnityEngine.Quaternion a = nose.localRotation;
			play.Do("frames 1");
			UnityEngine.Quaternion b = nose.localRotation;
			// The absolute dot treats q and -q as the same rotation, and Min keeps rounding above
			// 1 from making Acos NaN. The angle 2·acos(dot) in degrees must match 1000/60, about
			// 16.7 degrees a frame, to one decimal place.
			double dot = Math.Abs(a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w);
			Assert.Equal(1000.0 / 60, 2 * Math.Acos(Math.Min(dot, 1)) * 180 / Math.PI, 1);
		}
		Assert.Contains("renderer on color RGBA(0.43, 0.43, 0.43, 0.87)", play.Scene("Drill/DrillObject"));
		Assert.Contains("joint " + ArmR, play.Scene("Drill"));
		Assert.Contains("body loose", play.Scene(ArmR));

		play.Do("release 0 0");
		// Release starts the fade before any frame runs, so alpha has already fallen from 0.87 to
		// 0.72. Twenty frames later the drill is inactive and its joint is gone.
		Assert.Contains("renderer on color RGBA(0.36, 0.36, 0.36, 0.72)", play.Scene("Drill/DrillObject"));
		play.Do("frames 20");
		Assert.Contains("inactive", play.Scene("Drill/DrillObject"));
		Assert.Contains("joint none", play.Scene("Drill"));
	}

	[Fact]
	public void BallsSpawnAtTheHitBounceOffTheDummyUpToTwentyOne()
	{
		Play play = with("[icon_ball]");
		play.Do("click 700 200");
		Assert.Null(play.Scene("Ball"));
		play.Do(Play.Point("click", play.At(Spine1)));
		Assert.Contains("at 512,528", play.Scene("Ball"));
		Assert.Contains("12.00", play.Scene("Ball"));
		Assert.Contains("body loose", play.Scene(ArmR));

		for (int i = 0; i < 22; i++)
			play.Do("click 200 600");
		// One ball from the hit plus 22 more clicks would make 23, but only 21 are kept.
		Assert.Equal(21, count(play, "Ball ("));
	}

	[Fact]
	public void ResetButtonClearsFiresBallsAndRopesPicksDragAndShowsTheInterstitial()
	{
		Play play = with("[icon_burn]");
		play.Do(Play.Point("press", play.At(ArmR)) + "frames 3\nrelease 0 0");
		play.Click("Button [icon_rubber_ropes]");
		play.Do(Play.Point("press", play.At(ArmL)) + "move 750 500\nrelease 750 500");
		play.Do("swipe 50 400 0 200");
		play.Click("Button [icon_ball]");
		play.Do("click 200 600\nswipe 50 400 0 -200");
		// Three held frames of burning left four fires, alongside one kept rope and one ball,
		// before reset clears them all.
		Assert.Equal(new[] { 4, 1, 1 }, new[] { count(play, "Fire(Clone)"), count(play, "Pivot-A"), count(play, "Ball (") });

		string output = play.Click("Button [reset]");
		Assert.Contains("Interstitial ad shows: YOUR_ANDROID_INTERSTITIAL_AD_UNIT_ID", output);
		Assert.Equal(0, count(play, "Fire(Clone)") + count(play, "Pivot") + count(play, "Ball ("));
		Assert.Contains("Box [icon_drag]", play.Screen());
	}
}
