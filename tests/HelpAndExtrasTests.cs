/*
 * Drives the app through the StudioTest harness to check note playback, the debug bar, a timed
 * promo window, the splash screen and help tips. Each Do call returns the app's printed output,
 * such as sound lines, which the tests match. Windows are looked up by id in Host.Gui, so a closed
 * window shows up as null, and tests assert when each one appears and disappears after given
 * waits. PlayerPrefs written before Open, or kept across quit, carry state from one run to the
 * next.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class HelpAndExtrasTests : StudioTest {

	/// <summary>
	/// Returns null when no window has the id, which the tests use to assert that a window is
	/// closed.
	/// </summary>
	static GuiWindow Window(int id) {
		return Host.Gui.FirstOrDefault(w => w.id == id);
	}

	static string TipTitle() {
		// Window 702 holds the current help tip. The null-conditional gives null instead of
		// throwing when no tip is showing.
		return Window(702)?.title;
	}

	[Theory]
	[InlineData(false, "Open G", 5, "1.335")]
	[InlineData(true, "Open E", 0, "1")]
	public void PlayNoteSoundsOneStringAtOneFretTwoFramesLater(bool scheduled, string clip, int fret, string pitch) {
		// The call itself prints no sound line; the sound only shows up in the output of the
		// 0.02-second wait that follows. For example, the unscheduled case plays string 2 at fret
		// 5 and expects clip Open G at pitch 1.335.
		Assert.DoesNotContain("sound:", Do(scheduled ? "AudioManager.PlayNoteScheduled 5 " + fret + " 0" : "AudioManager.PlayNote 2 " + fret));
		Assert.Contains("sound: Audio Manager plays " + clip + " pitch " + pitch + " ", Do("wait 0.02"));
	}

	[Fact]
	public void DebugBarShowsFrameTimeAndQueuedMessagesAndReplaysThem() {
		Assert.Null(Window(-10));
		PlayerPrefs.SetInt("DebugOn", 1);
		Do("wait 1.5");
		// The bar appears only after DebugOn is set and time has passed. Its second label pairs a
		// count with the frame time.
		Assert.Equal(new[] { "Debugger Initializing...", "1 : 0.0166" }, Window(-10).labels);

		Do("ChordController.ResetChordToFirstProgressionChord");
		Do("wait 8");
		Assert.StartsWith("SetChordHelper | Setting chord editor chord to G", Window(-10).labels[0]);
		Do("wait 8");
		// A queued message is still the first label after one 8-second wait and has been cleared
		// after the second.
		Assert.Equal("", Window(-10).labels[0]);

		Do("click Debug Icon");
		// Clicking the icon brings the initial message back into the first label.
		Assert.Equal("Debugger Initializing...", Window(-10).labels[0]);
		Do("quit");
		Assert.Equal(1, PlayerPrefs.GetInt("DebugOn"));
	}

	[Fact]
	public void FretMasterWindowOpensAfterItsGrowingDelayAndClosesOnSkipOrLearnMore() {
		// The delay grows with the stored view count. The first opening comes at 60 seconds and
		// the second 120 seconds after the skip, which leaves the count at 2.
		Do("wait 59");
		Assert.Null(Window(1101));
		Do("wait 1");
		Assert.Equal(new[] { " Learn More", " Skip" }, Window(1101).buttons);
		Do("click Skip");
		Do("wait 0.1");
		Assert.Null(Window(1101));

		Do("wait 119");
		Assert.Null(Window(1101));
		Do("wait 1");
		Assert.Contains("open: https://play.google.com/store/apps/details?id=com.example.fretmasterfree", Do("click Learn More"));
		Do("wait 0.1");
		Assert.Null(Window(1101));
		Assert.Equal(2, PlayerPrefs.GetInt("FretMasterAdTimesViewed"));
	}

	[Fact]
	public void FretMasterDelayStopsGrowingAtSixMinutes() {
		// With 8 stored views the delay has stopped growing, so the window opens at 360 seconds
		// and not before.
		PlayerPrefs.SetInt("FretMasterAdTimesViewed", 8);
		PlayerPrefs.Save();
		Open();
		Do("wait 359");
		Assert.Null(Window(1101));
		Do("wait 1");
		Assert.NotNull(Window(1101));
	}

	[Fact]
	public void FretMasterWindowWaitsUntilTheProgressionStops() {
		Do("Player.Play");
		Do("wait 61");
		Assert.Null(Window(1101));
		// The window stays closed while playing. After the stop it is still absent at 118 seconds
		// in total and present at 120.
		Do("Player.Stop");
		Do("wait 57");
		Assert.Null(Window(1101));
		Do("wait 2");
		Assert.NotNull(Window(1101));
	}

	[Fact]
	public void SplashShowsOnceAndTipsFollowTheOpenScreens() {
		Do("wait 3");
		Assert.Null(Window(701));
		Do("wait 3");
		// The splash appears between 3 and 6 seconds after start. Its scroll position starts at
		// zero and has moved down 2 seconds later.
		Assert.Equal("Welcome to Chord Progression Studio!", Window(701).title);
		Assert.Equal(0, Field<Vector2>(Get<Help>(), "splashScrollPos").y);
		Do("wait 2");
		Assert.True(Field<Vector2>(Get<Help>(), "splashScrollPos").y > 0);
		Do("tap");
		Assert.Null(Window(701));

		Do("wait 9");
		Assert.Equal("Welcome", TipTitle());
		// Each command opens a screen, and that screen's tip title is expected 4.5 seconds later.
		foreach (var (command, title) in new[] {
			("Player.Play", "Playing"),
			("ChordController.DisplayChordProgressionEditor true", "Progression Editor"),
			("ChordController.DisplayChordLibrary true", "Chord Library"),
			("ChordController.DisplayChordEditor true", "Chord Editor"),
			("DrumsController.DisplayDrumTrackEditor true", "Drum Editor") }) {
			Do(command);
			Do("wait 4.5");
			Assert.Equal(title, TipTitle());
		}

		Do("quit");
		Open();
		Do("wait 5");
		// Reopening after a quit shows no splash, because the seen state was saved.
		Assert.Null(Window(701));
	}

	[Theory]
	[InlineData("0.5", true)]
	[InlineData("4.5", false)]
	public void PauseSavesTheSeenVersionOnlyAfterThreeSeconds(string secondsBeforePause, bool shownNextRun) {
		// Pausing at 0.5 seconds leaves the splash to show on the next run, while pausing at 4.5
		// seconds marks it as seen.
		Do("wait " + secondsBeforePause);
		Do("pause");
		Open();
		Do("wait 4");
		Assert.Equal(shownNextRun, Window(701) != null);
	}

	[Fact]
	public void TipsTurnedOffInThePreferencesShowNoFurtherHelpTip() {
		Do("wait 5");
		Do("tap");
		Do("wait 9");
		Assert.Equal("Welcome", TipTitle());
		Do("Player.DisplayPreferences true");
		// With the tips toggle turned off, no tip comes back after the Welcome tip is tapped away.
		Do("value TipsController.tipToggleParent false");
		Do("Player.DisplayPreferences false");
		Do("tap");
		Do("wait 9");
		Assert.Null(TipTitle());
	}

	[Fact]
	public void OpeningAWindowHidesTheTipAndShowsItsStateAfterTheIntermission() {
		Do("wait 5");
		Do("tap");
		Do("wait 9");
		Assert.Equal("Welcome", TipTitle());
		Do("ChordController.DisplayChordProgressionEditor true");
		// Opening a screen hides the tip at once. Its replacement arrives between 3.5 and 4.5
		// seconds later.
		Assert.Null(TipTitle());
		Do("wait 3.5");
		Assert.Null(TipTitle());
		Do("wait 1");
		Assert.Equal("Progression Editor", TipTitle());
	}
}
