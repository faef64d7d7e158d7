/*
 * Drives the studio through text commands to check drum-track editing and playback, saving and
 * restoring tracks and settings across runs, background choice and unlocks, tips, run-time
 * counters, screenshots and foreground rendering. Each test starts from StudioTest's fresh
 * PlayerPrefs file and opened scene, and Open() restarts the scene on that same file to act as the
 * next run. Tests checking stored values mostly issue pause or quit before reading PlayerPrefs or
 * reopening. Screen text from "show" and sound names from command output are matched with regular
 * expressions.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StudioExtrasTests : StudioTest {

	/// <summary>
	/// Counts non-overlapping literal matches; Regex.Escape keeps quotes, brackets and slashes
	/// literal, so Count("Sound: \"Rest\" Sound: \"Rest\"", "Sound: \"Rest\"") is 2.
	/// </summary>
	static int Count(string text, string part) {
		return Regex.Matches(text, Regex.Escape(part)).Count;
	}

	/// <summary>
	/// Lazily takes each name between "plays " and " pitch", in output order, so "plays Hi-Hat
	/// pitch" yields "Hi-Hat".
	/// </summary>
	static string[] Sounds(string output) {
		return Regex.Matches(output, @"plays (.+?) pitch").Select(m => m.Groups[1].Value).ToArray();
	}

	[Fact]
	public void DrumEditorSetsAStepPreviewsPlaysStopsClearsAndResets() {
		Do("DrumsController.DisplayDrumTrackEditor true");
		// Step index 2 is labelled "Step 3" on screen, so step indices are zero-based and labels
		// one-based.
		Do("DrumsController.ChooseDrumBeat 2");
		Assert.Contains("Choose a drum sound", Do("show"));
		Assert.Equal(new[] { "Tom" }, Sounds(Do("DrumsController.PlayDrumSound 4")));
		Do("DrumsController.ChooseDrumSound 4");
		Assert.Contains("Drum Track Editor/Step 3/Sound: \"Tom\"", Do("show"));

		// Starting the loop and waiting 0.9 s must play exactly the first four steps, with step 3
		// now Tom.
		string loop = Do("DrumsController.PlayDrumLoop") + Do("wait 0.9");
		Assert.Equal(new[] { "Kick", "Hi-Hat", "Tom", "Hi-Hat" }, Sounds(loop));
		Do("DrumsController.StopDrumLoop");
		Assert.Empty(Sounds(Do("wait 1")));
		Assert.Contains("Play Loop/Label: \"Play\"", Do("show"));

		// Clearing sets all 16 steps to Rest; the reset, clear, reset sequence then checks that a
		// second reset still restores Simple Backbeat with its 8 Hi-Hat steps.
		Do("DrumsController.ClearDrumTrack");
		Assert.Equal(16, Count(Do("show"), "Sound: \"Rest\""));
		Do("DrumsController.ResetDrumTrackToDefault");
		Do("DrumsController.ClearDrumTrack");
		Do("DrumsController.ResetDrumTrackToDefault");
		string screen = Do("show");
		Assert.Contains("Track Name: \"Simple Backbeat\"", screen);
		Assert.Equal(8, Count(screen, "Sound: \"Hi-Hat\""));
	}

	[Fact]
	public void StopInSixFourAfterStepNineLeavesNoDrumSourcePlaying() {
		// With six beats per measure, playback is polled in 0.05 s waits until eighthBeat reaches
		// 8, then stopped, and every source in mySources must be silent.
		Do("value Player.beatsPerMeasureSlider 6");
		Do("Player.Play");
		DrumsController drums = Get<DrumsController>();
		while (drums.eighthBeat < 8) Do("wait 0.05");
		Do("Player.Stop");
		Assert.DoesNotContain(drums.mySources, s => s.isPlaying);
	}

	[Fact]
	public void SavingADrumTrackIsProOnlyAndTheSavedTrackLoadsAndDeletesInTheNextRun() {
		Do("DrumsController.DisplayDrumTrackEditor true");
		Do("DrumsController.SaveDrumTrackAs");
		// Without PRO, saving shows the upgrade pop-up instead, which is closed before the flag is
		// set directly on Player.
		Assert.Contains("Upgrade To PRO/Caption", Do("show"));
		Do("Player.DisplayUpgradeToPro false");

		Get<Player>().isProVersion = true;
		// Step 1 gets sound 5 before saving and sound 4 after, so the reloaded "My Beat" must show
		// Shaker, not the later Tom.
		Do("DrumsController.ChooseDrumBeat 0");
		Do("DrumsController.ChooseDrumSound 5");
		Do("DrumsController.SaveDrumTrackAs");
		Do("type My Beat");
		Do("DrumsController.ChooseDrumBeat 0");
		Do("DrumsController.ChooseDrumSound 4");
		Do("wait 5");
		Do("pause");

		Open();
		Do("DrumsController.DisplayDrumTrackEditor true");
		Do("DrumsController.DisplayLoadWindow true");
		string list = Do("show");
		// The saved track must be listed exactly once, next to Easy Groove, and not duplicated.
		Assert.Equal(1, Count(list, "Label: \"My Beat\""));
		Assert.Equal(1, Count(list, "Label: \"Easy Groove\""));
		// The command addresses DrumFilePrefabController by the same index the file has in
		// drumFileList.
		int mine = Get<DrumsController>().drumFileList.FindIndex(f => f.name == "My Beat");
		Do("DrumFilePrefabController[" + mine + "].ChooseDrumFile");
		string editor = Do("show");
		Assert.Contains("Track Name: \"My Beat\"", editor);
		Assert.Contains("Step 1/Sound: \"Shaker\"", editor);

		// The window is reopened and the index looked up again before deleting; the stored list
		// length must then drop by one.
		int saved = PlayerPrefs.GetInt("drumFileListLength");
		Do("DrumsController.DisplayLoadWindow true");
		mine = Get<DrumsController>().drumFileList.FindIndex(f => f.name == "My Beat");
		Do("DrumFilePrefabController[" + mine + "].DeleteDrumFile");
		Assert.DoesNotContain("Label: \"My Beat\"", Do("show"));
		Assert.Equal(saved - 1, PlayerPrefs.GetInt("drumFileListLength"));
	}

	[Fact]
	public void DrumsOffAndTheAutosavedTrackAreRestoredAfterAPause() {
		Do("wait 5");
		Do("DrumsController.ToggleDrums");
		Assert.Contains("[Drums Off]", Do("show"));
		// With drums off, three seconds of playback still play sounds, but no Kick.
		string played = Do("Player.Play") + Do("wait 3");
		Assert.NotEmpty(Sounds(played));
		Assert.DoesNotContain("Kick", Sounds(played));
		Do("Player.Stop");
		Do("DrumsController.DisplayDrumTrackEditor true");
		Do("DrumsController.ChooseDrumBeat 0");
		Do("DrumsController.ChooseDrumSound 4");
		Do("pause");

		// The next run must restore both the Drums Off state and step 1 set to Tom before the
		// pause.
		Open();
		Assert.Contains("[Drums Off]", Do("show"));
		Do("DrumsController.DisplayDrumTrackEditor true");
		Assert.Contains("Step 1/Sound: \"Tom\"", Do("show"));
	}

	[Fact]
	public void AnOldEightStepDrumTrackLoadsAsSixteenStepsEndingInRests() {
		MemoryStream stream = new MemoryStream();
		// Writes an eight-step track in the BinaryFormatter and Base64 form under DrumSequence0,
		// with a list length of 1, before reopening. Value 3 at index 1 shows as Hi-Hat on Step 2,
		// and steps 9 to 16 are padded with Rest. The loop then plays past the padded steps, and
		// Do fails the test on any error.
		new BinaryFormatter().Serialize(stream, new DrumFile { name = "Autosave", sequence = new[] { 1, 3, 2, 3, 1, 3, 2, 3 } });
		PlayerPrefs.SetInt("drumFileListLength", 1);
		PlayerPrefs.SetString("DrumSequence0", Convert.ToBase64String(stream.ToArray()));
		PlayerPrefs.Save();

		Open();
		Do("DrumsController.DisplayDrumTrackEditor true");
		string screen = Do("show");
		Assert.Contains("Step 2/Sound: \"Hi-Hat\"", screen);
		Assert.Equal(8, Count(screen, "Sound: \"Rest\""));
		Do("DrumsController.PlayDrumLoop");
		Do("wait 4.1");
	}

	[Fact]
	public void BackgroundsAreChosenFadedSavedAndExplainTheirLocks() {
		Do("CustomizationsController.DisplayChooseBackgroundWindow true");
		// Index 2 selects the third background.
		Do("CustomizationsController.ChooseBackground 2");
		Assert.Contains("Studio/Background: [Background 3]", Do("show"));
		Do("CustomizationsController.DisplayOpacitySlider true");
		Do("wait 0.2");
		// The chooser window stays hidden while the slider is shown and returns within 1.1 s, and
		// slider value 119 must give the foreground an alpha of 0.2.
		Do("value CustomizationsController.opacitySlider 119");
		Assert.Equal(0.2f, Get<CustomizationsController>().foregroundObject.GetComponent<Image>().color.a, 3);
		Assert.DoesNotContain("Choose a background", Do("show"));
		Do("wait 1.1");
		Assert.Contains("Choose a background", Do("show"));

		// Index 4 (Background 5) is unlocked by adding a custom chord, and index 7 (Background 8)
		// only by PRO.
		Do("CustomizationsController.DisplayUnlockRequirement 4");
		Assert.Contains("Requirement: \"Add a custom chord to the library to unlock this background image.\"", Do("show"));
		Do("CustomizationsController.DisplayUnlockRequirement 7");
		Assert.Contains("Requirement: \"Upgrade to Chord Progression Studio PRO to unlock this background image.\"", Do("show"));
		// Quitting must store the chosen index 2 and the 0.2 opacity.
		Do("quit");
		Assert.Equal(2, PlayerPrefs.GetInt("currentBackgroundImage"));
		Assert.Equal(0.2f, PlayerPrefs.GetFloat("foregroundOpacity"), 3);
	}

	[Fact]
	public void FirstRunOpensTheFirstThreeBackgroundsAndKeepsThoseBeyondTheSixthProOnly() {
		Do("CustomizationsController.DisplayChooseBackgroundWindow true");
		string screen = Do("show");
		// Backgrounds 1 to 3 start unlocked and enabled; 4 to 9 are locked with disabled buttons,
		// and 7 to 9 are also marked PRO Only.
		for (int i = 1; i <= 9; i++) {
			Assert.Equal(i > 3, screen.Contains("Background " + i + "/Locked"));
			Assert.Equal(i > 3, screen.Contains("Background " + i + "/Button: [Background " + i + "] (disabled)"));
			Assert.Equal(i > 6, screen.Contains("Background " + i + "/PRO Only"));
		}
	}

	[Fact]
	public void EachUnlockShowsItsPopUpOnceAfterTheDelayAndStaysUnlockedNextRun() {
		// Seeds 3600 s of recorded run time, updateIsNewC 0 and showTips 0 before reopening.
		PlayerPrefs.SetFloat("appRuntimeTotal", 3600);
		PlayerPrefs.SetInt("updateIsNewC", 0);
		PlayerPrefs.SetInt("showTips", 0);
		PlayerPrefs.Save();
		Open();
		// A drum edit alone shows no unlock pop-up within 1.5 s.
		Do("DrumsController.DisplayDrumTrackEditor true");
		Do("DrumsController.ChooseDrumBeat 0");
		Do("DrumsController.ChooseDrumSound 4");
		Do("DrumsController.CloseDrumTrackEditor");
		Do("wait 1.5");
		Assert.DoesNotContain("Background Unlocked", Do("show"));

		// After a chord is added, the pop-up is absent at 0.5 s but shows Background 5 by 1.1 s,
		// and a tap dismisses it.
		Do("ChordController.DisplayChordEditor true");
		Do("ChordController.AddChordToLibrary");
		Do("ChordController.DisplayChordEditor false");
		Do("wait 0.5");
		Assert.DoesNotContain("Background Unlocked", Do("show"));
		Do("wait 0.6");
		Assert.Contains("Background Unlocked/Unlocked Image: [Background 5]", Do("show"));
		Do("tap");
		// The second addition also brings up the upgrade pop-up, which is closed. Background 6's
		// pop-up is absent at 1.5 s, present by 7.5 s, and gone again six seconds later.
		Do("ChordController.DisplayChordEditor true");
		Do("ChordController.AddChordToLibrary");
		Do("Player.DisplayUpgradeToPro false");
		Do("ChordController.DisplayChordEditor false");
		Do("wait 1.5");
		Assert.DoesNotContain("Background Unlocked", Do("show"));
		Do("wait 6");
		Assert.Contains("Background Unlocked/Unlocked Image: [Background 6]", Do("show"));
		Do("wait 6");
		Assert.DoesNotContain("Background Unlocked", Do("show"));
		Do("quit");

		// In the next run no pop-up repeats, Backgrounds 5 and 6 stay unlocked, and 7 is still
		// locked.
		Open();
		Do("wait 1.5");
		Do("CustomizationsController.DisplayChooseBackgroundWindow true");
		string screen = Do("show");
		Assert.DoesNotContain("Background Unlocked", screen);
		Assert.DoesNotContain("Background 5/Locked", screen);
		Assert.DoesNotContain("Background 6/Locked", screen);
		Assert.Contains("Background 7/Locked", screen);
	}

	[Fact]
	public void ATipShowsAfterTheDelayIsViewedByATapAndTheToggleAndResetControlTips() {
		Do("Player.DisplayUpdateNotice false");
		// The first tip is absent at 2.9 s and shows by 3.4 s; a tap hides it, the next tip
		// follows within 3.1 s, and pausing stores TipViewed0 as 1.
		Do("wait 2.9");
		Assert.DoesNotContain("Tips/Tip: ", Do("show"));
		Do("wait 0.5");
		Assert.Contains("Tips/Tip: Welcome", Do("show"));
		Do("tap");
		Assert.DoesNotContain("Tips/Tip: ", Do("show"));
		Do("wait 3.1");
		Assert.Contains("Tips/Tip: Tempo", Do("show"));
		Do("pause");
		Assert.Equal(1, PlayerPrefs.GetInt("TipViewed0"));

		Do("Player.DisplayPreferences true");
		// Turning the toggle off stores showTips 0, and no tip appears during a four-second wait.
		Do("value TipsController.tipToggleParent false");
		Do("Player.DisplayPreferences false");
		Do("wait 4");
		Assert.DoesNotContain("Tips/Tip: ", Do("show"));
		Assert.Equal(0, PlayerPrefs.GetInt("showTips"));

		Do("Player.DisplayPreferences true");
		// Resetting brings the first tip back.
		Do("TipsController.ResetTips");
		Do("wait 3.1");
		Assert.Contains("Tips/Tip: Welcome", Do("show"));
	}

	/// <summary>
	/// The tip follows the window opened last; in the third case the background chooser is opened
	/// last and no tip shows.
	/// </summary>
	[Theory]
	[InlineData("ChordController.DisplayChordProgressionEditor true", null, "Choose a Chord")]
	[InlineData("ChordController.DisplayChordProgressionEditor true", "DrumsController.DisplayDrumTrackEditor true", "Drum Editor")]
	[InlineData("DrumsController.DisplayDrumTrackEditor true", "CustomizationsController.DisplayChooseBackgroundWindow true", null)]
	public void TheTipShownFollowsTheLastOpenWindowAndNoTipsWindowsShowNone(string first, string second, string tip) {
		Do("Player.DisplayUpdateNotice false");
		Do(first);
		if (second != null) Do(second);
		Do("wait 3.1");
		string screen = Do("show");
		if (tip == null) Assert.DoesNotContain("Tips/Tip: ", screen);
		else Assert.Contains("Tips/Tip: " + tip + "/", screen);
	}

	[Theory]
	[InlineData(5, 1)]
	[InlineData(6, 0)]
	public void ViewingTheLastDrumEditorTipTurnsTipsOffOnceSevenScreensAreDone(int doneBefore, int showTips) {
		// Marks states 0 to doneBefore-1 as done. Viewing both drum-editor tips completes state 6:
		// with 5 states done that makes six of seven, so showTips stays at its default of 1, while
		// with 6 done all seven are done and it becomes 0.
		for (int state = 0; state < doneBefore; state++) PlayerPrefs.SetInt("AllTipsViewedForState" + state, 1);
		PlayerPrefs.SetInt("updateIsNewC", 0);
		PlayerPrefs.Save();
		Open();
		Do("DrumsController.DisplayDrumTrackEditor true");
		Do("wait 3.5");
		Do("tap");
		Do("wait 3.5");
		Do("tap");
		Do("wait 3.1");
		Assert.Equal(1, PlayerPrefs.GetInt("AllTipsViewedForState6"));
		Assert.Equal(showTips, PlayerPrefs.GetInt("showTips", 1));
	}

	[Fact]
	public void RunTimeAndStartCountAddUpOverRunsAndPauses() {
		// Open's 0.5 s, 5 s running and 2 s paused make about 7.5 s, so paused time counts. The
		// second run adds 0.5 + 1 = 1.5 s and raises the start count to 2.
		Do("wait 5");
		Do("pause");
		Do("wait 2");
		Do("quit");
		float firstRun = PlayerPrefs.GetFloat("appRuntimeTotal");
		Assert.InRange(firstRun, 7.4f, 7.7f);
		Assert.Equal(1, PlayerPrefs.GetInt("appTimesStarted"));

		Open();
		Do("wait 1");
		Do("quit");
		Assert.InRange(PlayerPrefs.GetFloat("appRuntimeTotal"), firstRun + 1.4f, firstRun + 1.7f);
		Assert.Equal(2, PlayerPrefs.GetInt("appTimesStarted"));
	}

	[Fact]
	public void F8WritesANumberedScreenshot() {
		try {
			// F8 must report and write the first numbered screenshot in the working folder;
			// finally removes the file even when an assertion fails.
			Assert.Contains("Taking Screenshot 1", Do("key f8"));
			Assert.True(File.Exists("CPS_Screenshot1.png"));
		} finally {
			File.Delete("CPS_Screenshot1.png");
		}
	}

	[Fact]
	public void TheForegroundCameraRendersOncePerFrame() {
		Camera camera = Get<RenderUIAbove>().foregroundCam;
		// A one-second wait must add exactly 60 renders, one for each frame at 60 frames per
		// second.
		int before = camera.renderCount;
		Do("wait 1");
		Assert.Equal(before + 60, camera.renderCount);
	}
}
