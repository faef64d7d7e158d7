// The inspector data that the engine's scene held, written in code.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the built-in content as code: chords, keys, progressions, strum and drum patterns, drum
/// sounds, background unlocks, tips and help text. The methods build new objects on every call, so
/// a caller may edit what it gets without changing what the next caller sees. The static fields, by
/// contrast, are single shared instances.
/// </summary>
public static class StudioData {

	//stock chords: position = Chord.index, except position 35, the rest chord (index 99)
	//fretIndexes run string 0 (high e) to string 5 (low E); 99 is a muted string
	//type 0 open, 1 barre, 2 power, 3 other
	public static List<Chord> StockChords () {
		// Forty-two chords. Position matches Chord.index for 0 to 34 and 36 to 41, but position 35
		// holds the rest with index 99. There is no position 99, so a chord given by index must be
		// searched for rather than used as a position. Every keys entry is one of the MasterKeys
		// names; C, for example, is listed under the keys C, G and F. The highest fret used is 8,
		// in D#7, so a fretMods array indexed by these values needs at least nine entries.
		return new List<Chord> {
			MakeChord("C",     0,  0, new[] { "C", "G", "F" },                new[] { 0, 1, 0, 2, 3, 99 }),
			MakeChord("Dm",    1,  0, new[] { "C", "F" },                     new[] { 1, 3, 2, 0, 99, 99 }),
			MakeChord("Em",    2,  0, new[] { "C", "G", "D" },                new[] { 0, 0, 0, 2, 2, 0 }),
			MakeChord("F",     3,  1, new[] { "C", "F" },                     new[] { 1, 1, 2, 3, 3, 1 }),
			MakeChord("G",     4,  0, new[] { "C", "G", "D" },                new[] { 3, 0, 0, 0, 2, 3 }),
			MakeChord("Am",    5,  0, new[] { "C", "G", "F" },                new[] { 0, 1, 2, 2, 0, 99 }),
			MakeChord("B7",    6,  0, new[] { "C" },                          new[] { 2, 0, 2, 1, 2, 99 }),
			MakeChord("Bm",    7,  1, new[] { "G", "D", "A" },                new[] { 2, 3, 4, 4, 2, 99 }),
			MakeChord("D",     8,  0, new[] { "G", "D", "A" },                new[] { 2, 3, 2, 0, 99, 99 }),
			MakeChord("F#7",   9,  1, new[] { "G" },                          new[] { 2, 2, 3, 2, 4, 2 }),
			MakeChord("F#m",   10, 1, new[] { "D", "A", "E" },                new[] { 2, 2, 2, 4, 4, 2 }),
			MakeChord("A",     11, 0, new[] { "D", "A", "E" },                new[] { 0, 2, 2, 2, 0, 99 }),
			MakeChord("C#7",   12, 1, new[] { "D" },                          new[] { 4, 6, 4, 6, 4, 99 }),
			MakeChord("C#m",   13, 1, new[] { "A", "E" },                     new[] { 4, 5, 6, 6, 4, 99 }),
			MakeChord("E",     14, 0, new[] { "A", "E" },                     new[] { 0, 0, 1, 2, 2, 0 }),
			MakeChord("G#7",   15, 1, new[] { "A" },                          new[] { 4, 4, 5, 4, 6, 4 }),
			MakeChord("G#m",   16, 1, new[] { "E" },                          new[] { 4, 4, 4, 6, 6, 4 }),
			MakeChord("B",     17, 1, new[] { "E" },                          new[] { 2, 4, 4, 4, 2, 99 }),
			MakeChord("D#7",   18, 1, new[] { "E" },                          new[] { 6, 8, 6, 8, 6, 99 }),
			MakeChord("Gm",    19, 1, new[] { "F" },                          new[] { 3, 3, 3, 5, 5, 3 }),
			MakeChord("Bb",    20, 1, new[] { "F" },                          new[] { 1, 3, 3, 3, 1, 99 }),
			MakeChord("E7",    21, 0, new[] { "F" },                          new[] { 0, 0, 1, 0, 2, 0 }),
			MakeChord("E5",    22, 2, new[] { "C", "G", "D", "A", "E", "F" }, new[] { 99, 99, 99, 2, 2, 0 }),
			MakeChord("A5",    23, 2, new[] { "C", "G", "D", "A", "E", "F" }, new[] { 99, 99, 2, 2, 0, 99 }),
			MakeChord("D5",    24, 2, new[] { "C", "G", "D", "A", "F" },      new[] { 99, 3, 2, 0, 99, 99 }),
			MakeChord("G5",    25, 2, new[] { "C", "G", "D", "F" },           new[] { 99, 99, 99, 5, 5, 3 }),
			MakeChord("C5",    26, 2, new[] { "C", "G", "F" },                new[] { 99, 99, 5, 5, 3, 99 }),
			MakeChord("F5",    27, 2, new[] { "C", "F" },                     new[] { 99, 99, 99, 3, 3, 1 }),
			MakeChord("B5",    28, 2, new[] { "C", "G", "D", "A", "E" },      new[] { 99, 99, 4, 4, 2, 99 }),
			MakeChord("Cmaj7", 29, 3, new[] { "C", "G", "F" },                new[] { 0, 0, 0, 2, 3, 99 }),
			MakeChord("Cadd9", 30, 3, new[] { "C", "G", "F" },                new[] { 3, 3, 0, 2, 3, 99 }),
			MakeChord("Dsus4", 31, 3, new[] { "C", "G", "D", "A", "F" },      new[] { 3, 3, 2, 0, 99, 99 }),
			MakeChord("Dsus2", 32, 3, new[] { "C", "G", "D", "A", "F" },      new[] { 0, 3, 2, 0, 99, 99 }),
			MakeChord("Asus2", 33, 3, new[] { "C", "G", "D", "A", "E", "F" }, new[] { 0, 0, 2, 2, 0, 99 }),
			MakeChord("Asus4", 34, 3, new[] { "C", "G", "D", "A", "E", "F" }, new[] { 0, 3, 2, 2, 0, 99 }),
			MakeChord("Rest",  99, 3, new string[0],                         new[] { 99, 99, 99, 99, 99, 99 }),
			MakeChord("Fmaj7", 36, 3, new[] { "C", "F" },                     new[] { 0, 1, 2, 3, 99, 99 }),
			MakeChord("Em7",   37, 3, new[] { "C", "G", "D", "A", "E", "F" }, new[] { 0, 3, 0, 2, 2, 0 }),
			MakeChord("Am7",   38, 3, new[] { "C", "G", "D", "A", "E", "F" }, new[] { 0, 1, 0, 2, 0, 99 }),
			MakeChord("G7",    39, 3, new[] { "C", "G", "D", "F" },           new[] { 1, 0, 0, 0, 2, 3 }),
			MakeChord("D7",    40, 3, new[] { "C", "G", "D", "A", "F" },      new[] { 2, 1, 2, 0, 99, 99 }),
			MakeChord("A7",    41, 3, new[] { "C", "G", "D", "A", "E", "F" }, new[] { 0, 2, 0, 2, 0, 99 }),
		};
	}

	//major keys with their scale notes
	public static List<Key> MasterKeys () {
		// Six major keys, each with seven scale notes starting on the key's root. The names C, G,
		// D, A, E and F are exactly the key names used in the stock chords' keys lists. F spells
		// its fourth as Bb, while the other keys use sharps.
		return new List<Key> {
			new Key { name = "C", notes = new List<string> { "C", "D", "E", "F", "G", "A", "B" } },
			new Key { name = "G", notes = new List<string> { "G", "A", "B", "C", "D", "E", "F#" } },
			new Key { name = "D", notes = new List<string> { "D", "E", "F#", "G", "A", "B", "C#" } },
			new Key { name = "A", notes = new List<string> { "A", "B", "C#", "D", "E", "F#", "G#" } },
			new Key { name = "E", notes = new List<string> { "E", "F#", "G#", "A", "B", "C#", "D#" } },
			new Key { name = "F", notes = new List<string> { "F", "G", "A", "Bb", "C", "D", "E" } },
		};
	}

	/// <summary>
	/// Twelve note names using sharps only, with C at position 0. OpenNoteIndexes points into this
	/// array: string 0 gives 4, which is E, and string 1 gives 11, which is B. Strings 2 to 5 give
	/// 7, 2, 9 and 4, which are G, D, A and E.
	/// </summary>
	public static string[] ChromaticNotes () {
		return new string[] { "C", "C#", "D", "D#", "E", "F", "F#", "G", "G#", "A", "A#", "B" };
	}

	//chromatic index of each string's open note, string 0..5 = e B G D A E
	public static int[] OpenNoteIndexes = { 4, 11, 7, 2, 9, 4 };

	//bonus chord progressions; chords are Chord.index values, 99 a rest beat
	public static List<ChordFile> BonusProgressions () {
		// Each value is one beat, and every list's length is a multiple of its beatsPerMeasure.
		// The blues has 48 beats, twelve measures of four, and the waltz has 24 beats, eight
		// measures of three. Values are Chord.index values from StockChords, such as 41 for A7, 40
		// for D7 and 21 for E7 in the blues. The 99 that closes the last progression is the rest,
		// which sits at list position 35.
		return new List<ChordFile> {
			MakeProgression("Twelve Bar Blues in A", 4, new[] { 41, 41, 41, 41, 41, 41, 41, 41, 41, 41, 41, 41, 41, 41, 41, 41, 40, 40, 40, 40, 40, 40, 40, 40, 41, 41, 41, 41, 41, 41, 41, 41, 21, 21, 21, 21, 40, 40, 40, 40, 41, 41, 41, 41, 21, 21, 21, 21 }, "The classic twelve bar blues with dominant sevenths: I7, IV7 and V7 in A."),
			MakeProgression("Fifties Doo-Wop", 4, new[] { 0, 0, 0, 0, 5, 5, 5, 5, 3, 3, 3, 3, 4, 4, 4, 4 }, "I - vi - IV - V in C, the sound of countless fifties ballads."),
			MakeProgression("Country Waltz in G", 3, new[] { 4, 4, 4, 0, 0, 0, 8, 8, 8, 4, 4, 4, 2, 2, 2, 5, 5, 5, 8, 8, 8, 4, 4, 4 }, "A gentle three-four waltz in G; count one-two-three and lean on the one."),
			MakeProgression("Minor Ballad", 4, new[] { 5, 5, 5, 5, 3, 3, 3, 3, 0, 0, 0, 0, 4, 4, 4, 4 }, "vi - IV - I - V in C, a moody spin on the pop loop."),
			MakeProgression("Campfire Folk in D", 4, new[] { 8, 8, 8, 8, 4, 4, 4, 4, 11, 11, 11, 11, 8, 8, 8, 8, 8, 8, 8, 8, 7, 7, 7, 7, 4, 4, 4, 4, 11, 11, 11, 11 }, "Three open chords and the relative minor: an easy sing-along in D."),
			MakeProgression("Pop Anthem in G", 4, new[] { 4, 4, 4, 4, 8, 8, 8, 8, 2, 2, 2, 2, 0, 0, 0, 0 }, "I - V - vi - IV in G, the four chords behind a huge number of hit songs."),
			MakeProgression("Power Chord Rock Riff", 4, new[] { 22, 22, 22, 22, 25, 25, 23, 23, 22, 22, 22, 22, 24, 24, 23, 23 }, "Palm-muted power chords in E; try the chuck strum for extra punch."),
			MakeProgression("Andalusian Cadence", 4, new[] { 5, 5, 5, 5, 4, 4, 4, 4, 3, 3, 3, 3, 14, 14, 14, 14 }, "Am - G - F - E, the descending flamenco progression."),
			MakeProgression("Sus Chord Shimmer", 4, new[] { 8, 32, 8, 31, 11, 33, 11, 34, 4, 4, 4, 4, 8, 8, 8, 99 }, "Suspended chords decorating D and A, ending on a rest before the loop."),
		};
	}

	//bonus strum patterns, 16 slots: 0 down, 1 up, 2 mute, 3 empty
	public static StrumFile[] BonusStrumFiles () {
		// Six patterns of exactly sixteen slots. Values 0, 1 and 2 match the down, up and mute
		// strum types of AudioManager.ScheduleStrum. That method has no branch for 3, so an empty
		// slot passed to it plays nothing but still moves strumIndex on to the next source set. A
		// 2 plays nothing and starts its mute cycle.
		return new StrumFile[] {
			MakeStrum("Quarter Note Downs", new[] { 0, 3, 0, 3, 0, 3, 0, 3, 0, 3, 0, 3, 0, 3, 0, 3 }),
			MakeStrum("Straight Eighths",   new[] { 0, 1, 0, 1, 0, 1, 0, 1, 0, 1, 0, 1, 0, 1, 0, 1 }),
			MakeStrum("Chuck Groove",       new[] { 0, 1, 2, 1, 0, 1, 2, 1, 0, 1, 2, 1, 0, 1, 2, 1 }),
			MakeStrum("Folk Strum",         new[] { 0, 3, 0, 1, 3, 1, 0, 1, 0, 3, 0, 1, 3, 1, 0, 1 }),
			MakeStrum("Offbeat Skank",      new[] { 3, 1, 3, 1, 3, 1, 3, 1, 3, 1, 3, 1, 3, 1, 3, 1 }),
			MakeStrum("Ballad Sweep",       new[] { 0, 3, 3, 3, 0, 3, 0, 1, 0, 3, 3, 3, 0, 3, 0, 1 }),
		};
	}

	//drum sounds: 0 is the rest
	public static DrumSound[] DrumSounds () {
		// Array position is the number a drum sequence stores. Rest must therefore stay at 0, and
		// the order kick, snare, hi-hat, tom, shaker must keep matching the values used in
		// BonusDrumSequences. Each sound carries its own clip, short label, two style names and
		// colour.
		return new DrumSound[] {
			new DrumSound { name = "Rest",   shortName = "-",  clip = new AudioClip("Rest", 0.1f),   style = "DrumRest",   wordStyle = "DrumRestWord",   color = new Color(0.5f, 0.5f, 0.5f) },
			new DrumSound { name = "Kick",   shortName = "K",  clip = new AudioClip("Kick", 0.5f),   style = "DrumKick",   wordStyle = "DrumKickWord",   color = new Color(0.86f, 0.24f, 0.2f) },
			new DrumSound { name = "Snare",  shortName = "S",  clip = new AudioClip("Snare", 0.5f),  style = "DrumSnare",  wordStyle = "DrumSnareWord",  color = new Color(0.2f, 0.47f, 0.86f) },
			new DrumSound { name = "Hi-Hat", shortName = "H",  clip = new AudioClip("Hi-Hat", 0.5f), style = "DrumHiHat",  wordStyle = "DrumHiHatWord",  color = new Color(0.95f, 0.8f, 0.2f) },
			new DrumSound { name = "Tom",    shortName = "T",  clip = new AudioClip("Tom", 0.5f),    style = "DrumTom",    wordStyle = "DrumTomWord",    color = new Color(0.3f, 0.75f, 0.35f) },
			new DrumSound { name = "Shaker", shortName = "Sh", clip = new AudioClip("Shaker", 0.5f), style = "DrumShaker", wordStyle = "DrumShakerWord", color = new Color(0.6f, 0.35f, 0.8f) },
		};
	}

	//bonus drum sequences, 16 eighth-note steps of DrumSounds indexes (1 kick, 2 snare, 3 hi-hat, 4 tom, 5 shaker)
	public static List<DrumFile> BonusDrumSequences () {
		// Nine sequences of exactly sixteen steps, each value between 0 and 5. A 0 picks the Rest
		// sound and leaves the step silent, as in the gaps of Half-Time Feel and Tribal Toms.
		return new List<DrumFile> {
			MakeDrums("Driving Rock",      new[] { 1, 3, 2, 3, 1, 1, 2, 3, 1, 3, 2, 3, 1, 1, 2, 3 }),
			MakeDrums("Four on the Floor", new[] { 1, 3, 1, 3, 1, 3, 1, 3, 1, 3, 1, 3, 1, 3, 1, 3 }),
			MakeDrums("Half-Time Feel",    new[] { 1, 0, 3, 0, 2, 0, 3, 0, 1, 0, 3, 1, 2, 0, 3, 0 }),
			MakeDrums("Tribal Toms",       new[] { 4, 0, 4, 1, 2, 0, 4, 4, 4, 0, 4, 1, 2, 4, 4, 4 }),
			MakeDrums("Shaker Folk",       new[] { 1, 5, 5, 5, 2, 5, 5, 5, 1, 5, 5, 5, 2, 5, 5, 5 }),
			MakeDrums("Hi-Hat Pulse",      new[] { 3, 3, 3, 3, 3, 3, 3, 3, 3, 3, 3, 3, 3, 3, 3, 3 }),
			MakeDrums("Simple Backbeat",   new[] { 1, 3, 2, 3, 1, 3, 2, 3, 1, 3, 2, 3, 1, 3, 2, 3 }),
			MakeDrums("Easy Groove",       new[] { 1, 3, 3, 3, 2, 3, 3, 3, 1, 3, 1, 3, 2, 3, 3, 3 }),
			MakeDrums("Rock Fill Ending",  new[] { 1, 3, 2, 3, 1, 3, 2, 3, 1, 3, 2, 3, 2, 2, 4, 4 }),
		};
	}

	//background unlocks; locked and proOnly are set at run time
	public static BackgroundImageLock[] BackgroundLocks () {
		// Nine entries. Only unlockInstructions is set here; locked and proOnly keep their type
		// defaults until run-time code assigns them.
		return new BackgroundImageLock[] {
			new BackgroundImageLock { unlockInstructions = "" },
			new BackgroundImageLock { unlockInstructions = "" },
			new BackgroundImageLock { unlockInstructions = "" },
			new BackgroundImageLock { unlockInstructions = "Share a chord progression" },
			new BackgroundImageLock { unlockInstructions = "Add a custom chord to the library" },
			new BackgroundImageLock { unlockInstructions = "Use the studio for an hour" },
			new BackgroundImageLock { unlockInstructions = "Edit a strum pattern" },
			new BackgroundImageLock { unlockInstructions = "Choose a drum sound" },
			new BackgroundImageLock { unlockInstructions = "Play a hundred measures" },
		};
	}

	//TipsController tips: states 0 main screen, 1 playing, 2 progression editor, 3 chord library,
	//4 chord editor, 5 strum editor, 6 drum editor, 7 drum sound library, 8 share window
	public static (string name, int state, string text)[] TipTexts = {
		("Welcome", 0, "Welcome to the studio! Tap play to hear the current chord progression."),
		("Tempo", 0, "Drag the tempo slider to slow a progression down while you learn it."),
		("Edit Progression", 0, "Tap the progression to open the editor and choose your own chords."),
		("Drums", 0, "Tap the drum icon to turn the drum track on or off, or open the drum editor."),
		("Follow Along", 1, "The chord shown large is the one playing now; the small one is coming next."),
		("Strum Along", 1, "The arrows show the strum pattern: down, up and muted strums for each beat."),
		("Stop", 1, "Tap stop at any time; your progression is saved automatically."),
		("Choose a Chord", 2, "Tap any beat in a measure to pick a chord for it from the chord library."),
		("Measures", 2, "Use the plus and minus buttons to add or remove measures."),
		("Save and Load", 2, "Open the menu to save your progression or load one of the bonus progressions."),
		("Chord Library", 3, "Tap a chord to place it on the beat you chose, or choose rest for silence."),
		("Key Filter", 3, "Use the key filter to show only the chords that belong to the keys you pick."),
		("Chord Types", 3, "Show or hide open, barre, power and other chords with the type toggles."),
		("Chord Editor", 4, "Tap a fret on each string to build the chord shape you want."),
		("Muted Strings", 4, "Tap the chosen fret again to mute that string."),
		("Save Chord", 4, "Give your chord a name and save it to add it to your chord library."),
		("Strum Editor", 5, "Tap each slot to cycle through down, up, mute and empty strums."),
		("Strum Files", 5, "Save your pattern or load one of the bonus strum patterns from the menu."),
		("Drum Editor", 6, "Tap any step of the sequence to choose the drum sound played there."),
		("Drum Files", 6, "Open the menu to save your sequence, load another, or reset to the default."),
		("Drum Sounds", 7, "Pick kick, snare, hi-hat, tom or shaker for the selected step; tap to preview."),
		("Drum Rest", 7, "Choose the rest to leave a step silent."),
		("Name Your Progression", 8, "Type a name for your progression before you share it with other players."),
		("Share", 8, "Add a note about your progression, then tap share to upload it."),
	};

	//Help staged tips: position = index; at most 2 arrows each
	public static Help.Tip[] HelpTips () {
		// Nineteen tips whose index equals their array position, which lets HelpStateLists name
		// tips by number. Each tip gives a text offset and up to two arrows; tip 8 is the one with
		// two. A tip made without arrows gets an empty arrow array, not null, because arrows is a
		// params parameter.
		return new Help.Tip[] {
			MakeHelpTip(0,  "Welcome",           "Welcome! Tips like this one will guide you. Tap to dismiss a tip.", 0, 0),
			MakeHelpTip(1,  "Play",              "Tap the play button to hear the chord progression.", 0, -120, MakeArrow(-40, -120, 3)),
			MakeHelpTip(2,  "Tempo",             "Slide the tempo control to change the speed.", 0, -120, MakeArrow(40, -120, 2)),
			MakeHelpTip(3,  "Your Progression",  "Tap the progression bar to edit the chords.", 0, 120, MakeArrow(-32, 80, 4)),
			MakeHelpTip(4,  "Playing",           "Watch the current chord and strum along with the arrows.", 0, 120),
			MakeHelpTip(5,  "Next Chord",        "The next chord shows at the side so you can get ready to change.", 0, 120, MakeArrow(-120, 80, 1)),
			MakeHelpTip(6,  "Progression Editor", "Each box is one beat; tap a beat to choose its chord.", 0, 120, MakeArrow(-32, -100, 4)),
			MakeHelpTip(7,  "Beats per Measure", "Change the beats per measure for waltzes and other time signatures.", 0, 120, MakeArrow(40, 80, 0)),
			MakeHelpTip(8,  "Add Measures",      "Add or remove measures with the buttons at the bottom.", 0, -120, MakeArrow(40, -120, 2), MakeArrow(-104, -120, 3)),
			MakeHelpTip(9,  "Chord Library",     "Tap a chord to place it in your progression.", 0, 120),
			MakeHelpTip(10, "Filters",           "Open the filter to choose keys and chord types.", 0, 120, MakeArrow(-120, 80, 1)),
			MakeHelpTip(11, "Make a Chord",      "Tap the edit button on a chord to make your own version of it.", 0, 120, MakeArrow(40, 80, 0)),
			MakeHelpTip(12, "Custom Chords",     "Your custom chords appear in the library with their names shown.", 0, 120),
			MakeHelpTip(13, "Key Filter",        "Choose one key to see its chords in scale order.", 0, 120, MakeArrow(-32, -60, 4)),
			MakeHelpTip(14, "Chord Types",       "Turn open, barre, power and other chords on or off.", 0, -120, MakeArrow(-32, 40, 4)),
			MakeHelpTip(15, "Chord Editor",      "Tap a fret on each string to shape your chord; tap it again to mute.", 0, -120, MakeArrow(-32, -32, 4)),
			MakeHelpTip(16, "Save Your Chord",   "Name your chord and save it to add it to the library.", 0, -120, MakeArrow(-104, -120, 3)),
			MakeHelpTip(17, "Drum Editor",       "Tap a step to pick its drum sound.", 0, 120, MakeArrow(-32, -60, 4)),
			MakeHelpTip(18, "Drum Menu",         "Save, load or reset drum sequences from the menu.", 0, 120, MakeArrow(-104, 80, 1)),
		};
	}

	//Help state lists: 0 new user idle, 1 playing, 2 progression editor, 3 chord library,
	//4 filter, 5 chord editor, 6 drum editor
	public static int[][] HelpStateLists () {
		// Each inner array lists the HelpTips indexes for one state. For example, state 2, the
		// progression editor, uses tips 6, 7 and 8. Together the seven lists cover indexes 0 to
		// 18, with each tip appearing in exactly one state, so adding a tip means adding its index
		// to one list here.
		return new int[][] {
			new[] { 0, 1, 2, 3 },
			new[] { 4, 5 },
			new[] { 6, 7, 8 },
			new[] { 9, 10, 11, 12 },
			new[] { 13, 14 },
			new[] { 15, 16 },
			new[] { 17, 18 },
		};
	}

	/// <summary>
	/// Created once as a static field, so all readers share the same array and see any change made
	/// to it.
	/// </summary>
	public static string[] WhatsNew = {
		"Drum tracks: build your own sequences with kick, snare, hi-hat, tom and shaker.",
		"Share your chord progressions and download progressions from other players.",
		"New backgrounds to unlock as you practice.",
	};

	public static string[] SpecialThanks = {
		"Everyone who sent in progressions, strum patterns and feedback.",
	};

	/// <summary>
	/// A single shared line of text, unlike the array fields above.
	/// </summary>
	public static string ComingSoon = "More chords, more keys and more drum sounds.";

	/// <summary>
	/// Builds one stock chord. Stock chords are never marked custom, and only type 3 chords show
	/// their name. For example, Cmaj7 (type 3) gets showName true, while C (type 0) and E5 (type 2)
	/// get false.
	/// </summary>
	static Chord MakeChord (string name, int index, int type, string[] keys, int[] fretIndexes) {
		// keys and fretIndexes keep the very arrays passed in; the graphic is built from the chord
		// name.
		return new Chord { name = name, index = index, type = type, keys = keys, fretIndexes = fretIndexes, graphic = new Sprite(name), isCustom = false, showName = type == 3 };
	}

	/// <summary>
	/// Stores the chord array as given. Nothing here checks its length against beatsPerMeasure; the
	/// bonus lists are written so that it divides evenly.
	/// </summary>
	static ChordFile MakeProgression (string name, int beatsPerMeasure, int[] chords, string notes) {
		return new ChordFile { name = name, beatsPerMeasure = beatsPerMeasure, chords = chords, notes = notes };
	}

	/// <summary>
	/// Wraps a sixteen-slot pattern and its name; the pattern array is kept as passed, not copied.
	/// </summary>
	static StrumFile MakeStrum (string name, int[] strumPattern) {
		return new StrumFile { name = name, strumPattern = strumPattern };
	}

	/// <summary>
	/// Wraps a step sequence and its name. Each value must be a valid DrumSounds position, 0 to 5.
	/// </summary>
	static DrumFile MakeDrums (string name, int[] sequence) {
		return new DrumFile { name = name, sequence = sequence };
	}

	/// <summary>
	/// Each arrow gets its own new graphic object. anchor is stored as the bare number passed in,
	/// which ranges from 0 to 4 in HelpTips.
	/// </summary>
	static Help.Arrow MakeArrow (float x, float y, int anchor) {
		return new Help.Arrow { graphic = new Texture2D("Arrow"), offset = new Vector2(x, y), anchor = anchor };
	}

	/// <summary>
	/// offsetX is 0 in every HelpTips call, so the text offset differs only vertically: +120, -120,
	/// or 0 for the welcome tip.
	/// </summary>
	static Help.Tip MakeHelpTip (int index, string name, string text, float offsetX, float offsetY, params Help.Arrow[] arrows) {
		return new Help.Tip { index = index, name = name, text = text, textOffset = new Vector2(offsetX, offsetY), arrowList = arrows };
	}
}
