/*
 * Drives the chord features end to end by sending command strings through the inherited Do, such
 * as "Type.Method arg", "Type[n].Method" for the n-th controller of a type, "value path x", "type
 * text", "wait seconds", "pause" and "quit". Each test then reads back labels through TextOf,
 * pictures by their sprite name, and list sizes from PlayerPrefs. Tests that call Open after pause
 * or quit check what the new session restored. The helpers look the controller and the library up
 * on every call, because both change as commands run.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ChordControllerTests : StudioTest {

	/// <summary>
	/// Fetched anew on each use, so after Open it returns the new session's controller, and any
	/// local copy taken before Open has to be reassigned.
	/// </summary>
	static ChordController Chords => Get<ChordController>();

	static string TextOf(GameObject gameObject) {
		// Reads the first Text on the object or its descendants, so rows whose label sits on a
		// child still work. With no Text, the cast gives null and reading text throws.
		return ((Text)gameObject.GetComponentInChildren(typeof(Text))).text;
	}

	static string[] Library() {
		// Entries are identified by sprite name, so every custom chord reads as "Custom Chord" and
		// is told apart only by its label text.
		return Chords.chordLibraryChordPrefabs.Select(o => o.GetComponent<Image>().sprite.name).ToArray();
	}

	static string[] Labels(GameObject[] rows) {
		return rows.Select(TextOf).ToArray();
	}

	// taps a library entry by its picture, e.g. "Am", "Rest", "New Chord", "Custom Chord"
	void Tap(string chord, string action = "ChooseChord") {
		// The index is looked up at each tap because the filters reorder and shrink the list. A
		// name that is not listed yields index -1 in the command.
		Do("ChordLibraryButtonController[" + Array.IndexOf(Library(), chord) + "]." + action);
	}

	void OpenLibrary(int beat) {
		// Beats are counted from 0 across the whole progression, e.g. beat 16 is measure 5, beat 1
		// in 4/4.
		Do("ChordProgressionButtonController[" + beat + "].ChooseNewChord");
		Do("wait 0.2");
	}

	/// <summary>
	/// The upgrade panel showing is how these tests detect that a free-version limit refused an
	/// action.
	/// </summary>
	static bool UpgradeShown => Get<Player>().upgradeToProParent.activeSelf;

	[Fact]
	public void ProgressionEditorAddsAMeasureSetsChordRestAndNotesThenDeletesTheMeasure() {
		Do("ChordController.DisplayChordProgressionEditor true");
		ChordController chords = Chords;
		Assert.Equal("Pop Anthem in G", TextOf(chords.editorNameText));
		Do("AddMeasureController.AddMeasure");
		Assert.Equal("5", TextOf(chords.totalMeasuresText));
		Assert.Equal(new[] { "5", "1" }, new[] { TextOf(chords.editorMeasures[16]), TextOf(chords.editorBeats[16]) });
		OpenLibrary(16);
		Tap("Am");
		OpenLibrary(0);
		Tap("Rest");
		// Beat 0 now rests, and rests are left out of this text, so three of the four G's remain.
		// The Am at beat 16 ends the string, and each chord is followed by two spaces.
		Assert.Equal("G  G  G  D  D  D  D  Em  Em  Em  Em  C  C  C  C  Am  ", TextOf(chords.editorCurrentProgressionText));
		Assert.Equal("Rest", chords.editorChords[0].GetComponent<Image>().sprite.name);
		Do("ChordController.EditChordProgressionNotes");
		Do("type Let it ring");
		Assert.Equal("Let it ring", TextOf(chords.notesText));
		Do("DeleteMeasureController.DeleteMeasure");
		Assert.Equal("4", TextOf(chords.totalMeasuresText));
		Assert.DoesNotContain("Am", TextOf(chords.editorCurrentProgressionText));
		Do("ChordController.CloseChordProgressionEditor");
		// Closing the editor carries its measure count over to the player's display.
		Assert.Equal("4", TextOf(Get<Player>().measuresText));

		Do("ChordController.DisplayChordProgressionEditor true");
		Do("ChordController.ClearProgression");
		Do("ChordController.CloseChordProgressionEditor");
		Assert.Empty(chords.currentChordProgressionPrefabs);
		Do("ChordController.DisplayChordProgressionEditor true");
		OpenLibrary(3);
		Tap("Am");
		Do("ChordController.CloseChordProgressionEditor");
		// Only beat 3 was set after clearing, and exactly one chord entry results, so blank beats
		// add no entries.
		Assert.Equal("Am", Assert.Single(chords.currentChordProgressionPrefabs).GetComponent<Image>().sprite.name);
	}

	[Fact]
	public void FreeUserSavesTwoProgressionsThenLoadsAndDeletesFromTheFileList() {
		Do("ChordController.DisplayChordProgressionEditor true");
		foreach (string name in new[] { "One", "Two and a very long song name" }) {
			Do("ChordController.SaveProgressionAs");
			Do("type " + name);
		}
		Do("ChordController.SaveProgressionAs");
		Assert.True(UpgradeShown);
		// The list starts with 9 stored progressions, so the two accepted saves make 11. The third
		// SaveProgressionAs shows the upgrade panel instead of asking for a name.
		Assert.Equal(11, PlayerPrefs.GetInt("chordFileListLength", 0));
		Do("Player.DisplayUpgradeToPro false");

		ChordController chords = Chords;
		Do("ChordController.DisplayLoadProgressionWindow true");
		Assert.Equal("Country Waltz in G", Labels(chords.progressionFilePrefabs)[2]);
		Do("ProgressionFilePrefabController[2].ChooseProgressionFile");
		Assert.Equal("Country Waltz in G", TextOf(chords.editorNameText));
		Assert.Equal("3", TextOf(chords.beatsPerMeasureText));
		Assert.StartsWith("G  G  G  C  C  C  D", TextOf(chords.editorCurrentProgressionText));

		Do("ChordController.DisplayLoadProgressionWindow true");
		Do("ProgressionFilePrefabController[9].DeleteProgressionFile");
		// Deleting index 9 ("One") shifts the long name down to index 9, and its label is cut to
		// its first 15 characters.
		Assert.Equal(new[] { "Sus Chord Shimmer", "Two and a very " }, Labels(chords.progressionFilePrefabs).Skip(8));
		Assert.Equal(10, PlayerPrefs.GetInt("chordFileListLength", 0));
	}

	[Fact]
	public void ProgressionsLoadWithTheirOwnMeterWhetherBonusSavedOrAutosavedIn34() {
		ChordController chords = Chords;
		Player player = Get<Player>();
		void inThreeFour() {
			// 3 beats times 8 measures gives the 24 chord slots.
			Assert.Equal((3, 8, 24), (player.beatsPerMeasure, player.measures, chords.measureChords.Length));
		}
		void load(string name) {
			Do("ChordController.DisplayLoadProgressionWindow true");
			// The row is found by its label rather than a fixed index, since saved files add rows
			// to the list.
			Do("ProgressionFilePrefabController[" + Array.IndexOf(Labels(chords.progressionFilePrefabs), name) + "].ChooseProgressionFile");
			Do("wait 0.2");
			inThreeFour();
		}
		Do("ChordController.DisplayChordProgressionEditor true");
		load("Country Waltz in G");
		Do("ChordController.SaveProgressionAs");
		Do("type Waltz A");
		Do("ChordController.DisplayLoadProgressionWindow true");
		Do("ProgressionFilePrefabController[0].ChooseProgressionFile");
		// Loading index 0 switches the meter to 4/4, so reloading "Waltz A" right after shows that
		// the saved file carries its own 3/4.
		Assert.Equal(4, player.beatsPerMeasure);
		load("Waltz A");

		Do("wait 5");
		Do("pause");
		// The stored meter is set to 4 before reopening, so seeing 3/4 afterwards must come from
		// the autosaved progression itself.
		PlayerPrefs.SetInt("beatsPerMeasure", 4);
		PlayerPrefs.Save();
		Open();
		(chords, player) = (Chords, Get<Player>());
		inThreeFour();
	}

	[Fact]
	public void ChordLibraryFiltersByTypeKeyAndStrictKey() {
		Do("ChordController.DisplayChordProgressionEditor true");
		OpenLibrary(0);
		Assert.Contains("F", Library());
		Assert.DoesNotContain("D", Library());
		Do("value ChordController.filterTypesToggles[1] false");
		Assert.DoesNotContain("F", Library());
		Do("value ChordController.filterKeysToggles[1] true");
		// Assert.Single with a value checks that "A5" occurs exactly once, not that the list holds
		// a single entry.
		Assert.Single(Library(), "A5");
		Do("value ChordController.filterKeysToggles[0] false");
		Assert.Contains("D", Library());
		Assert.DoesNotContain("Dm", Library());
		// Key toggles are written to PlayerPrefs as they change, as 0 or 1 under "ChosenKey" plus
		// the key's name.
		Assert.Equal(new[] { 0, 1 }, new[] { PlayerPrefs.GetInt("ChosenKeyC"), PlayerPrefs.GetInt("ChosenKeyG") });
		Do("value ChordController.filterStrictToggle false");
		Assert.Contains("Dm", Library());
	}

	[Theory]
	[InlineData(1, "G Am Bm C D Em F#7")]
	[InlineData(4, "E F#m G#m A B C#m D#7")]
	[InlineData(5, "F Gm Am Bb C Dm E7")]
	public void OneKeyWithStrictFilterListsTheScaleChordsInOrder(int key, string order) {
		Do("ChordController.DisplayChordProgressionEditor true");
		OpenLibrary(0);
		Do("value ChordController.filterTypesToggles[2] false");
		Do("value ChordController.filterTypesToggles[3] false");
		Do("value ChordController.filterKeysToggles[" + key + "] true");
		Do("value ChordController.filterKeysToggles[0] false");
		// With type filters 2 and 3 off and only this key on, the scale chords come in order,
		// followed by the fixed Rest and New Chord entries, e.g. key 1 gives G Am Bm C D Em F#7.
		Assert.Equal(order + " Rest New Chord", string.Join(" ", Library()));
	}

	[Fact]
	public void ChordEditorBuildsPlaysAddsResetsAndDeletesACustomChord() {
		ChordController chords = Chords;
		Do("ChordController.DisplayChordProgressionEditor true");
		OpenLibrary(0);
		Tap("New Chord");
		// A new chord starts as a copy of the first chord of the progression, here G.
		Assert.Equal("G", TextOf(chords.chordEditorName));
		Do("ChordEditorButtonController[0].ChoosePosition");
		Do("ChordEditorButtonController[13].ChoosePosition");
		Assert.True(chords.chordEditorStringList[1].muteLabel.activeSelf);
		Do("ChordController.EditChordName");
		Do("type Gx");
		Do("ChordController.ToggleTypeMenu");
		Do("ChordController.SetChordType 3");
		Do("ChordController.ToggleKeysMenu");
		Do("value ChordController.chordEditorKeysMenuToggles[4] true");
		Do("ChordController.ToggleKeysMenu");
		Assert.Equal(new[] { "Gx", "Other", "C, G, D, E" }, new[] { TextOf(chords.chordEditorName), TextOf(chords.chordEditorType), TextOf(chords.chordEditorKeys) });
		string played = Do("ChordController.PlayChordEditorChord");
		Assert.Contains("String e plays Open e pitch 1 ", played);
		Assert.Contains("String E plays Open E pitch 1.189 ", played);
		// String B was muted by the two position taps above, so it is absent from the played
		// output.
		Assert.DoesNotContain("String B", played);

		Do("ChordController.AddChordToLibrary");
		Assert.False(UpgradeShown);
		Do("ChordEditorButtonController[27].ChoosePosition");
		Assert.Equal(new[] { 0, 99, 0, 0, 2, 3 }, chords.ChordsList.Last().fretIndexes);
		Do("ChordController.AddChordToLibrary");
		// A free user keeps only one custom chord, so the second add shows the upgrade panel and
		// the Single lookup below finds exactly one.
		Assert.True(UpgradeShown);
		Do("Player.DisplayUpgradeToPro false");
		Do("ChordController.ResetChordToFirstProgressionChord");
		Assert.Equal("G", TextOf(chords.chordEditorName));

		Do("ChordController.DisplayChordEditor false");
		GameObject custom = chords.chordLibraryChordPrefabs.Single(o => o.GetComponent<Image>().sprite.name == "Custom Chord");
		Assert.Equal("Gx", TextOf(custom));
		// Editing a built-in chord loads it into the editor under its own name.
		Tap("Am", "EditChord");
		Assert.Equal("Am", TextOf(chords.chordEditorName));
		Do("ChordController.DisplayChordEditor false");
		Tap("Custom Chord", "DeleteChord");
		Assert.DoesNotContain("Custom Chord", Library());
	}

	[Fact]
	public void StrumEditorCyclesASlotRefusesFreeSaveAndLoadsAndDeletesPatterns() {
		ChordController chords = Chords;
		Do("ChordController.DisplayStrumPatternEditor true");
		Assert.Equal("Folk Strum", TextOf(chords.strumEditorName));
		Do("ChordController.CycleStrumEditorButton 0");
		Assert.Equal("Mute", chords.strumEditorButtons[0].GetComponent<Image>().sprite.name);
		Do("ChordController.SaveStrumPatternAs");
		Assert.True(UpgradeShown);
		// A free user cannot save a strum pattern at all, so the count stays at the 6 stored
		// patterns.
		Assert.Equal(6, PlayerPrefs.GetInt("strumFileListLength", 0));
		Do("Player.DisplayUpgradeToPro false");

		Do("ChordController.DisplayLoadStrumFileWindow true");
		Assert.Equal("Straight Eighths", Labels(chords.strumLoadFilePrefabs)[1]);
		Do("StrumFilePrefabController[1].ChooseStrumFile");
		Assert.Equal("Straight Eighths", TextOf(chords.strumEditorName));
		Assert.Equal("Up", chords.strumEditorButtons[1].GetComponent<Image>().sprite.name);

		Do("ChordController.DisplayLoadStrumFileWindow true");
		Do("StrumFilePrefabController[0].DeleteStrumFile");
		// Deleting index 0 moves "Straight Eighths" up from index 1 and leaves 5 patterns.
		Assert.Equal("Straight Eighths", Labels(chords.strumLoadFilePrefabs)[0]);
		Assert.Equal(5, PlayerPrefs.GetInt("strumFileListLength", 0));
	}

	[Theory]
	[InlineData(0, "Mute,Down empty,Down,Mute")]
	[InlineData(1, "Up,Mute,Up empty,Up")]
	public void StrumSlotsCycleDownbeatsWithoutUpAndUpbeatsWithoutDown(int slot, string cycle) {
		ChordController chords = Chords;
		Do("ChordController.DisplayStrumPatternEditor true");
		Image image = chords.strumEditorButtons[slot].GetComponent<Image>();
		string[] seen = new string[4];
		for (int i = 0; i < 4; i++) {
			Do("ChordController.CycleStrumEditorButton " + slot);
			// A slot drawn in strumColorInactive counts as empty. Each slot cycles through three
			// states, so the fourth press shows the same state as the first, e.g. Mute on presses
			// 1 and 4 of slot 0.
			seen[i] = image.sprite.name + (image.color.Equals(chords.strumColorInactive) ? " empty" : "");
		}
		Assert.Equal(cycle, string.Join(",", seen));
	}

	[Fact]
	public void PlayingScreenShowsCurrentAndNextChordAndScrollCanBeTurnedOff() {
		ChordController chords = Chords;
		Do("Player.Play");
		Do("wait 1");
		Assert.Equal("G", chords.playingCurrentChord.GetComponent<Image>().sprite.name);
		Assert.Equal("D", chords.playingNextChord.GetComponent<Image>().sprite.name);
		// While scrolling, the next-chord picture sits left of 528. With scrolling off it settles
		// at exactly 528 after the 0.6 s wait.
		Assert.True(chords.playingNextChord.transform.position.x < 528);
		Do("ChordController.ToggleNextChordScroll");
		Do("wait 0.6");
		Assert.Equal(528, chords.playingNextChord.transform.position.x);
	}

	[Theory]
	[InlineData("pause")]
	[InlineData("quit")]
	public void AutosaveRestoresProgressionStrumCustomChordAndKeys(string command) {
		Do("ChordController.DisplayChordProgressionEditor true");
		OpenLibrary(0);
		Do("value ChordController.filterKeysToggles[1] true");
		Tap("Bm");
		OpenLibrary(1);
		Tap("New Chord");
		Do("ChordController.EditChordName");
		Do("type Mine");
		Do("ChordController.AddChordToLibrary");
		Do("ChordController.DisplayStrumPatternEditor true");
		Do("ChordController.CycleStrumEditorButton 0");
		// The autosave needs 5 s of running before the pause or quit, as the next test checks.
		Do("wait 5");
		Do(command);

		Open();
		ChordController chords = Chords;
		// Counted rather than searched for, so a second "Autosave" entry would fail the test.
		Assert.Equal(1, chords.chordFileList.Count(file => file.name == "Autosave"));
		Do("ChordController.DisplayChordProgressionEditor true");
		Assert.Equal("Autosave", TextOf(chords.editorNameText));
		// Bm replaced the first G at beat 0, so three G's follow it.
		Assert.StartsWith("Bm  G  G  G  D", TextOf(chords.editorCurrentProgressionText));
		Assert.Equal("Mute", chords.currentStrumButtons[0].GetComponent<Image>().sprite.name);
		OpenLibrary(1);
		Assert.True(chords.filterKeysToggles[1].GetComponent<Toggle>().isOn);
		Assert.Contains(chords.chordLibraryChordPrefabs, o => TextOf(o) == "Mine");
	}

	[Fact]
	public void AutosaveReplacesTheOldAutosaveAndWaitsFiveSeconds() {
		Do("pause");
		// A pause before 5 s of running saves nothing, so the 9 stored progressions remain.
		Assert.Equal(9, PlayerPrefs.GetInt("chordFileListLength", 0));
		Do("wait 5");
		Do("pause");
		Do("pause");
		Do("quit");
		Open();
		Do("wait 5");
		Do("pause");
		// Several autosaves over two sessions still add only one entry to each list: 9 + 1
		// progressions and 6 + 1 strum patterns.
		Assert.Equal(10, PlayerPrefs.GetInt("chordFileListLength", 0));
		Assert.Equal(7, PlayerPrefs.GetInt("strumFileListLength", 0));
		Do("ChordController.DisplayLoadProgressionWindow true");
		Assert.Single(Labels(Chords.progressionFilePrefabs), "Autosave");
	}

	[Theory]
	[InlineData(0, 3, "6")]
	[InlineData(3, 2, "9")]
	public void BeatsPerMeasureChangePadsToWholeMeasuresAndTrimsEmptyOnes(int addedMeasures, int beats, string measures) {
		Do("ChordController.DisplayChordProgressionEditor true");
		for (int i = 0; i < addedMeasures; i++) Do("AddMeasureController.AddMeasure");
		Do("ChordController.CloseChordProgressionEditor");
		Do("wait 1");
		Do("value Player.beatsPerMeasureSlider " + beats);
		Do("ChordController.DisplayChordProgressionEditor true");
		ChordController chords = Chords;
		Assert.Equal(measures, TextOf(chords.totalMeasuresText));
		// In the first case the 16 chord beats at 3 per measure fill 5 measures and 1 beat, which
		// is padded to 6 whole measures, i.e. 18 beats.
		Assert.Equal(int.Parse(measures) * beats, chords.editorBeats.Length);
		Assert.Equal("G  G  G  G  D  D  D  D  Em  Em  Em  Em  C  C  C  C  ", TextOf(chords.editorCurrentProgressionText));
	}

	[Fact]
	public void ProVersionSavesBeyondTheFreeLimits() {
		Get<Player>().isProVersion = true;
		Do("ChordController.DisplayChordProgressionEditor true");
		foreach (string name in new[] { "One", "Two", "Three" }) {
			Do("ChordController.SaveProgressionAs");
			Do("type " + name);
		}
		OpenLibrary(0);
		Tap("New Chord");
		Do("ChordController.AddChordToLibrary");
		Do("ChordController.AddChordToLibrary");
		Do("ChordController.DisplayChordEditor false");
		Assert.Equal(2, Library().Count(chord => chord == "Custom Chord"));
		Tap("Custom Chord", "DeleteChord");
		Tap("Custom Chord", "DeleteChord");
		Assert.DoesNotContain("Custom Chord", Library());
		Do("ChordController.DisplayStrumPatternEditor true");
		Do("ChordController.SaveStrumPatternAs");
		Do("type My Beat");
		Assert.False(UpgradeShown);
		// 9 stored progressions plus the 3 Pro saves give 12, and the strum save adds a seventh
		// pattern, which the editor then shows by name.
		Assert.Equal(12, PlayerPrefs.GetInt("chordFileListLength", 0));
		Assert.Equal("My Beat", TextOf(Chords.strumEditorName));
		Assert.Equal(7, PlayerPrefs.GetInt("strumFileListLength", 0));
	}
}
