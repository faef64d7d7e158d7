/*
 * Drives the player desktop through StudioTest to check tempo, beat and measure controls, volumes,
 * preferences, the metronome and count-in, looping, the rate prompt, page-opening exits, and
 * settings that persist across runs. The helpers pull one control's value out of the "show" dump
 * and extract metronome clicks with their scheduled times from the printed sound lines. The timing
 * checks work at 120 BPM, the value shown once prefs are wiped. At that tempo a beat lasts 0.5
 * seconds and a 4/4 measure lasts 2 seconds.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Studio;
using UnityEngine;
using Xunit;

public class PlayerTests : StudioTest {

	static string Shown(string show, string path) {
		// The pattern must match a whole line of Studio/, then the escaped path, then a colon. A
		// path that is only a prefix of a longer one therefore does not match. The helper returns
		// the text after the colon, or null when the control is not shown.
		Match match = Regex.Match(show, "^Studio/" + Regex.Escape(path) + ": (.*)$", RegexOptions.Multiline);
		return match.Success ? match.Groups[1].Value : null;
	}

	// (clip, time) of each metronome click in the output, in order, repeats dropped
	static (string clip, double time)[] Clicks(string output) {
		// Matches both the metronome and the woodblock clip sets. Times are parsed with the
		// invariant culture so that the decimal point reads the same in any locale.
		return Regex.Matches(output, @"sound: Player plays (Metronome \w+|Woodblock \w+) pitch \S+ volume \S+ at (\S+)")
			.Select(m => (m.Groups[1].Value, double.Parse(m.Groups[2].Value, CultureInfo.InvariantCulture))).Distinct().ToArray();
	}

	string WaitUntilPlayedFor(float seconds) {
		// Works out the time left until the given number of seconds after play started. If that
		// point has already passed, no wait is run and the result is empty.
		float left = Get<Player>().startedPlayingTime + seconds - Time.time;
		return left > 0 ? Do("wait " + left.ToString(CultureInfo.InvariantCulture)) : "";
	}

	[Theory]
	[InlineData(false, "\"90\"")]
	[InlineData(true, "\"120\"")]
	public void TitlePlaysIntroThenLoadsStudioAndResetWipesPrefs(bool reset, string bpmShown) {
		// Starts at scene 0 so the intro runs. The bpm pref of 90 is written after start, and the
		// reset flag decides whether it survives.
		Commands.Start(prefsPath, 0);
		PlayerPrefs.SetInt("bpm", 90);
		Get<TitleController>().resetPlayerPrefs = reset;
		Assert.Contains("\"Chord Progression Studio\"", Do("show"));
		Assert.Equal(0, Host.CurrentScene);

		Do("wait 2.5");
		// After 2.5 seconds the studio scene 1 is loaded. It shows the stored 90, or 120 when
		// prefs were reset.
		Assert.Equal(1, Host.CurrentScene);
		Assert.Equal(bpmShown, Shown(Do("show"), "Desktop/Control Options/BPM"));
	}

	[Fact]
	public void PlayStrumsDrumsAndClicksWhileCountingBeatsThenStopReturnsToDesktop() {
		Do("Player.ToggleMetronome");
		string heard = Do("Player.Play");
		// At 120 BPM in 4/4 a measure lasts 2 seconds, so 2.2 seconds after play falls on beat 1
		// of measure 2.
		heard += WaitUntilPlayedFor(2.2f);
		string show = Do("show");
		Assert.Equal("\"Stop\"", Shown(show, "Desktop/Controls/Stop/Label"));
		Assert.Equal("\"2\"", Shown(show, "Playing Info/Measure"));
		Assert.Equal("\"4\"", Shown(show, "Playing Info/Of Measures"));
		Assert.Equal("\"1\"", Shown(show, "Playing Info/Beat"));
		// The low E string plays at volume 1 and the high e string at 0.8, both at the same pitch.
		Assert.Matches(@"String E plays Open E pitch 1\.189 volume 1 ", heard);
		Assert.Matches(@"String e plays Open e pitch 1\.189 volume 0\.8 ", heard);
		Assert.Contains("plays Kick", heard);
		Assert.Contains("plays Snare", heard);
		Assert.Contains(Clicks(heard), c => c.clip == "Metronome High");

		Do("Player.Stop");
		show = Do("show");
		Assert.Equal("\"Play\"", Shown(show, "Desktop/Controls/Play/Label"));
		Assert.Null(Shown(show, "Playing Info/Measure"));
		// After the stop, a further second prints no sound lines.
		Assert.DoesNotContain("plays", Do("wait 1"));
	}

	[Fact]
	public void ControlOptionsSetTempoBeatsMeasuresAndLoop() {
		Do("wait 1");
		Do("value Player.bpmSlider 97");
		Do("value Player.beatsPerMeasureSlider 3");
		string show = Do("show");
		// At the default precision of 5, a drag to 97 snaps down to 95.
		Assert.Equal("\"95\"", Shown(show, "Desktop/Control Options/BPM"));
		Assert.Equal("\"3\"", Shown(show, "Desktop/Control Options/Beats Per Measure Slider/Value"));
		// The measures slider sits at 6 of its 1 to 6 range. With 3 beats that gives 6 × 3 = 18
		// chord slots, and the last three are C, Rest and Rest.
		Assert.Equal("slider 6 of 1-6", Shown(show, "Desktop/Control Options/Measures Slider"));
		Chord[] chords = Get<ChordController>().measureChords;
		Assert.Equal(18, chords.Length);
		Assert.Equal(new[] { "C", "Rest", "Rest" }, chords.Skip(15).Select(c => c.name));

		Do("value Player.measuresSlider 2");
		Do("value Player.loopToggle false");
		show = Do("show");
		Assert.Equal("\"2\"", Shown(show, "Desktop/Control Options/Measures"));
		Assert.Equal("(off)", Shown(show, "Desktop/Control Options/Loop"));
		Assert.Equal(2, Get<Player>().measures);
	}

	[Fact]
	public void VolumeSlidersSetChordMetronomeAndDrumVolumes() {
		Do("Player.ToggleMetronome");
		Do("Player.DisplayVolumeControls true");
		Do("value Player.chordVolumeSlider 0.5");
		Do("value Player.metronomeVolumeSlider 0.25");
		Do("value Player.drumVolumeSlider 0.75");
		// The second call with true leaves the panel hidden, as the caption check shows.
		Do("Player.DisplayVolumeControls true");
		Assert.Null(Shown(Do("show"), "Volume Controls/Caption"));

		string heard = Do("Player.Play") + Do("wait 1");
		string[] volumes(string pattern) => Regex.Matches(heard, pattern + @" pitch \S+ volume (\S+)").Select(m => m.Groups[1].Value).Distinct().OrderBy(v => v).ToArray();
		// A chord volume of 0.5 scales each string, so the high e string's 0.8 becomes 0.4 while
		// the others play at 0.5.
		Assert.Equal(new[] { "0.4", "0.5" }, volumes("plays Open \\w"));
		Assert.Equal(new[] { "0.25" }, volumes("plays Metronome \\w+"));
		Assert.Equal(new[] { "0.75" }, volumes("plays (?:Kick|Snare|Hi-Hat)"));
	}

	[Fact]
	public void PreferencesSetPrecisionSampleRateAndTipsAndResetAllDataWipesAndReloads() {
		Do("Player.DisplayPreferences true");
		string show = Do("show");
		// The defaults are a precision of 5 and an output rate of 24000 Hz.
		Assert.Equal("slider 5 of 1-10", Shown(show, "Preferences/BPM Precision Slider"));
		Assert.Equal("(on)", Shown(show, "Preferences/24000 Hz"));
		Do("value Player.bpmSliderPrecisionSlider 10");
		Do("value Player.sampleRate44Toggle true");
		Do("value Player.tipToggleParent false");
		Assert.Equal("\"10\"", Shown(Do("show"), "Preferences/BPM Precision"));
		Assert.Equal(44100, AudioSettings.outputSampleRate);
		Assert.Equal(44100, PlayerPrefs.GetInt("outputSampleRate"));
		Assert.Equal(0, PlayerPrefs.GetInt("showTips"));
		// At precision 10, a drag to 97 snaps down to 90.
		Do("value Player.bpmSlider 97");
		Assert.Equal(90, Get<Player>().bpm);

		PlayerPrefs.SetInt("AllTipsViewedForState0", 1);
		// Resetting tips clears the per-state viewed flags, closes the preferences panel and turns
		// tips back on.
		Do("TipsController.ResetTips");
		Assert.Null(Shown(Do("show"), "Preferences/Caption"));
		Assert.Equal(0, PlayerPrefs.GetInt("AllTipsViewedForState0"));
		Do("Player.DisplayPreferences true");
		Assert.Equal("(on)", Shown(Do("show"), "Preferences/Show Tips"));

		Do("Player.DisplayResetConfirm true");
		show = Do("show");
		Assert.NotNull(Shown(show, "Reset Confirm/Caption"));
		Assert.Null(Shown(show, "Preferences/Caption"));
		Player before = Get<Player>();
		// Resetting all data reloads the scene. Half a second later a new Player instance exists,
		// precision and sample rate are back to their defaults, and the update notice shows again.
		Do("Player.ResetAllData");
		Do("wait 0.5");
		Assert.NotSame(before, Get<Player>());
		Assert.Equal(24000, AudioSettings.outputSampleRate);
		Assert.Equal(0, PlayerPrefs.GetInt("outputSampleRate"));
		Do("Player.DisplayPreferences true");
		show = Do("show");
		Assert.Equal("slider 5 of 1-10", Shown(show, "Preferences/BPM Precision Slider"));
		Assert.Equal("(on)", Shown(show, "Preferences/24000 Hz"));
		Assert.NotNull(Shown(show, "Update Notice/Caption"));
	}

	[Fact]
	public void MetronomeTogglesAndSwitchesSoundSet() {
		Assert.Equal("[Metronome Off]", Shown(Do("show"), "Desktop/Metronome Off"));
		Do("Player.ToggleMetronome");
		Assert.Equal("[Metronome On]", Shown(Do("show"), "Desktop/Metronome On"));
		// The clip names are made distinct and sorted, so the assertion holds whatever order the
		// clicks were scheduled in.
		Assert.Equal(new[] { "Metronome High", "Metronome Low" }, Clicks(Do("Player.Play") + Do("wait 1")).Select(c => c.clip).Distinct().OrderBy(c => c));
		Do("Player.Stop");

		Do("Player.DisplayMetronomeOptions true");
		// The second sound set replaces the metronome clips with woodblock clips.
		Do("value Player.metronomeSoundSet2Toggle true");
		Do("Player.DisplayMetronomeOptions false");
		Assert.Equal(new[] { "Woodblock High", "Woodblock Low" }, Clicks(Do("Player.Play") + Do("wait 1")).Select(c => c.clip).Distinct().OrderBy(c => c));
		Do("Player.Stop");

		Do("Player.ToggleMetronome");
		Assert.Equal("[Metronome Off]", Shown(Do("show"), "Desktop/Metronome Off"));
		string heard = Do("Player.Play") + Do("wait 1");
		Assert.Contains("plays Open", heard);
		// With the metronome off, the chords still play but no clicks are printed.
		Assert.Empty(Clicks(heard));
	}

	[Fact]
	public void ExitShowsFretMasterPageAndUpgradeAndUpdateWindowsOpenTheirPages() {
		string show = Do("show");
		// The update notice shows on this first run and no longer shows after reopening.
		Assert.NotNull(Shown(show, "Update Notice/Caption"));
		Assert.Equal("\"Upgrade to PRO\"", Shown(show, "Desktop/Upgrade To PRO Button/Label"));
		Do("Player.DisplayUpdateNotice false");
		Assert.Null(Shown(Do("show"), "Update Notice/Caption"));

		Do("Player.DisplayUpgradeToPro true");
		Assert.Contains("free version's limit", Shown(Do("show"), "Upgrade To PRO/Caption"));
		Assert.Contains("open: https://play.google.com/store/apps/details?id=com.obberenProductions.ChordProgressionStudioPro\n", Do("Player.GoToUpgradeToPROPage"));
		Assert.Null(Shown(Do("show"), "Upgrade To PRO/Caption"));

		// Here the exit path shows the promo page instead of the rate prompt and hides the
		// desktop. The promo page's button opens a store page and then quits.
		Do("Player.RateAndExitApp");
		show = Do("show");
		Assert.NotNull(Shown(show, "FretMaster/Caption"));
		Assert.Null(Shown(show, "Rate App/Caption"));
		Assert.Null(Shown(show, "Desktop/Controls/Play/Label"));
		string output = Do("Player.GoToFretMasterAppPageAndQuit");
		Assert.Contains("open: https://play.google.com/store/apps/details?id=com.obberenProductions.FretMasterFREE\n", output);
		Assert.EndsWith("quit\n", output);

		Open();
		Assert.Null(Shown(Do("show"), "Update Notice/Caption"));
		output = Do("Player.GoToAppPage");
		Assert.Contains("open: https://play.google.com/store/apps/details?id=com.obberenProductions.ChordProgressionStudioFree\n", output);
		Assert.EndsWith("quit\n", output);
		// Going to the app page opens it, quits, and records didRateApp as 1.
		Assert.Equal(1, PlayerPrefs.GetInt("didRateApp"));
	}

	[Theory]
	[InlineData(5, 127, "125")]
	[InlineData(7, 34, "30")]
	public void TempoSliderSnapsDownToPrecisionAndStaysWithin30To180(int precision, int dragged, string expected) {
		Do("value Player.bpmSliderPrecisionSlider " + precision);
		Do("value Player.bpmSlider " + dragged);
		string show = Do("show");
		Assert.Equal("\"" + expected + "\"", Shown(show, "Desktop/Control Options/BPM"));
		Assert.Equal("slider " + expected + " of 30-180", Shown(show, "Desktop/Control Options/BPM Slider"));
		Assert.Equal(int.Parse(expected), Get<Player>().bpm);
	}

	[Fact]
	public void CountInClicksOnlyAccentsDownbeatsThenPlaysTheProgression() {
		Do("Player.ToggleMetronome");
		Do("value Player.tglCountIn true");
		Do("value Player.sldCountInMeasures 2");
		string heard = Do("Player.Play");
		// Offsets are measured from the first click's scheduled time. Two 4-beat count-in measures
		// at 0.5 seconds per beat last 4 seconds, so the wait ends at 3.9 seconds, just before the
		// progression would start.
		double start = Clicks(heard)[0].time;
		heard += Do("wait " + (start + 3.9 - AudioSettings.dspTime).ToString(CultureInfo.InvariantCulture));
		Assert.False(Get<Player>().isPlaying);
		Assert.DoesNotContain("plays Open", heard);

		string[] clicks = Clicks(heard).Select(c => c.clip.Split(' ')[1] + " " + (c.time - start).ToString("0.0", CultureInfo.InvariantCulture)).ToArray();
		// The clicks are sorted by their offset text. Only the first beat of each count-in
		// measure, at 0.0 and 2.0, uses the high clip.
		Assert.Equal(new[] { "High 0.0", "Low 0.5", "Low 1.0", "Low 1.5", "High 2.0", "Low 2.5", "Low 3.0", "Low 3.5" }, clicks.OrderBy(c => c.Substring(c.IndexOf(' '))));

		heard = Do("wait 0.5");
		Assert.True(Get<Player>().isPlaying);
		Assert.Equal("\"1\"", Shown(Do("show"), "Playing Info/Measure"));
		Assert.Contains("plays Open", heard);
		// Playback starts at 4.0 seconds with an accented click, and measure 1 is shown.
		Assert.Equal(4.0, Clicks(heard).First(c => c.clip == "Metronome High").time - start, 1);
	}

	[Fact]
	public void PlaybackAccentsTheClickBeforeEachDownbeatInThreeFour() {
		Do("Player.ToggleMetronome");
		Do("value Player.beatsPerMeasureSlider 3");
		string heard = Do("Player.Play");
		double start = Clicks(heard)[0].time;
		heard += WaitUntilPlayedFor(3.2f);
		double[] accents = Clicks(heard).Where(c => c.clip == "Metronome High").Select(c => Math.Round(c.time - start, 1)).ToArray();
		// In 3/4 at 0.5 seconds per beat a measure lasts 1.5 seconds, so the accents fall at 0.0,
		// 1.5 and 3.0.
		Assert.Equal(new[] { 0.0, 1.5, 3.0 }, accents);
	}

	[Theory]
	[InlineData(false, "\"Play\"", null)]
	[InlineData(true, null, "\"2\"")]
	public void LastMeasureStopsTheRunUnlessLooping(bool loop, string playLabel, string totalMeasures) {
		Do("value Player.loopToggle " + loop.ToString().ToLower());
		Do("value Player.measuresSlider 1");
		Do("Player.Play");
		// With a single 2-second measure, the span from 1.9 to 2.3 seconds contains the end of
		// that measure. Only a looping run makes sound in that span, and its measures-played count
		// reaches 2.
		WaitUntilPlayedFor(1.9f);
		Assert.Equal(loop, WaitUntilPlayedFor(2.3f).Contains("plays"));
		string show = Do("show");
		Assert.Equal(loop, Get<Player>().isPlaying);
		Assert.Equal(playLabel, Shown(show, "Desktop/Controls/Play/Label"));
		Assert.Equal(totalMeasures, Shown(show, "Playing Info/Total Measures Played"));
		if (loop) Assert.Equal("\"1\"", Shown(show, "Playing Info/Measure"));
	}

	[Fact]
	public void RatePromptShowsOnceRuntimePassesThresholdThenThresholdGrowsByFrequency() {
		Do("quit");
		// 700 seconds of stored runtime is enough for the rate prompt to show, and showing it
		// stores 1200 as the next delay.
		PlayerPrefs.SetFloat("appRuntimeTotal", 700);
		PlayerPrefs.Save();
		Open();
		Do("Player.RateAndExitApp");
		Assert.NotNull(Shown(Do("show"), "Rate App/Caption"));
		Assert.Equal(1200f, PlayerPrefs.GetFloat("appRateDelay"));

		Do("Player.ExitApp");
		Open();
		Do("Player.RateAndExitApp");
		string show = Do("show");
		// On the next run the prompt does not show; the promo page appears instead and the delay
		// stays at 1200.
		Assert.Null(Shown(show, "Rate App/Caption"));
		Assert.NotNull(Shown(show, "FretMaster/Caption"));
		Assert.Equal(1200f, PlayerPrefs.GetFloat("appRateDelay"));
	}

	[Fact]
	public void PlayerSettingsSavedOnQuitAreRestoredByTheNextRun() {
		Do("value Player.bpmSliderPrecisionSlider 10");
		Do("value Player.bpmSlider 97");
		Do("value Player.loopToggle false");
		Do("Player.ToggleMetronome");
		Do("value Player.chordVolumeSlider 0.5");
		Do("value Player.metronomeVolumeSlider 0.25");
		Do("value Player.drumVolumeSlider 0.75");
		Do("Player.Play");
		Do("quit");

		Open();
		// Playback is not restored: although the app quit while playing, isPlaying is saved as 0.
		Assert.Equal(0, PlayerPrefs.GetInt("isPlaying"));
		string show = Do("show");
		// The drag to 97 was snapped to 90 at precision 10 before the value was saved.
		Assert.Equal("slider 90 of 30-180", Shown(show, "Desktop/Control Options/BPM Slider"));
		Assert.Equal("(off)", Shown(show, "Desktop/Control Options/Loop"));
		Assert.Equal("[Metronome On]", Shown(show, "Desktop/Metronome On"));
		Do("Player.DisplayVolumeControls true");
		Do("Player.DisplayPreferences true");
		show = Do("show");
		Assert.Equal("slider 10 of 1-10", Shown(show, "Preferences/BPM Precision Slider"));
		Assert.Equal("slider 0.5 of 0-1", Shown(show, "Volume Controls/Chord Volume"));
		Assert.Equal("slider 0.25 of 0-1", Shown(show, "Volume Controls/Metronome Volume"));
		Assert.Equal("slider 0.75 of 0-1", Shown(show, "Volume Controls/Drum Volume"));
	}
}
