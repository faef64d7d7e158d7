// The two scenes, built in code: the engine's scene file would hold these objects and inspector values.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Studio {

/// <summary>
/// Builds either scene from code and keeps, in static maps, the handlers and toggle groups that
/// Commands.SetValue consults. Every build clears and refills these maps.
/// </summary>
public static class Scenes {

	// what a user's change of a slider, toggle or input field calls besides its "On Value Changed"
	public static readonly Dictionary<Component, Action> ClickHandlers = new Dictionary<Component, Action>();
	// toggles of one group: turning one on turns the others off
	public static readonly Dictionary<Toggle, Toggle[]> ToggleGroups = new Dictionary<Toggle, Toggle[]>();
	/// <summary>
	/// Roots of the prefabs made during a build, which Build adds to the roots it passes to
	/// FillEmpty.
	/// </summary>
	static readonly List<GameObject> prefabs = new List<GameObject>();
	// fret buttons per string in the chord editor, and pitch steps of the audio manager: frets 0 to 12
	public const int Frets = 13;

	/// <summary>
	/// Clearing first keeps handlers and groups that belong to a previous scene's objects out of
	/// the new scene.
	/// </summary>
	public static void Build(int index) {
		ClickHandlers.Clear();
		ToggleGroups.Clear();
		prefabs.Clear();
		// Index 0 builds the title scene; any other index builds the studio.
		if (index == 0) BuildTitle(); else BuildStudio();
		// Prefab roots come first, followed by every parentless object in the scene.
		List<GameObject> roots = new List<GameObject>(prefabs);
		foreach (GameObject gameObject in Host.SceneObjects) if (gameObject.transform.parent == null) roots.Add(gameObject);
		// Runs after all wiring, and FillEmpty replaces only null fields, so every value set above
		// is kept.
		foreach (GameObject root in roots) foreach (Component component in root.GetComponentsInChildren(typeof(Component))) FillEmpty(component, 0);
	}

	/// <summary>
	/// The title object carries TitleController and an AudioSource that starts playing its intro
	/// clip during the build, plus the title caption as a child.
	/// </summary>
	static void BuildTitle() {
		GameObject title = Obj("Title", null);
		title.AddComponent<TitleController>();
		AudioSource intro = title.AddComponent<AudioSource>();
		intro.clip = new AudioClip("Intro", 2f);
		intro.Play();
		Txt("Title Text", title, "Chord Progression Studio");
	}

	/// <summary>
	/// Builds the shared "Studio" UI root, then each controller on its own tagged root with its
	/// inspector values and child windows. The event wiring comes last, because it refers to
	/// objects made in every section.
	/// </summary>
	static void BuildStudio() {
		GameObject ui = Obj("Studio", null);
		GameObject background = Img("Background", ui, null);
		GameObject foreground = Img("Foreground", ui, null);

		// Player
		GameObject playerObject = Tagged("Player", "PlayerParent");
		Player player = playerObject.AddComponent<Player>();
		playerObject.AddComponent<AudioSource>();
		player.nomeClip1 = new AudioClip("Metronome High", 0.1f);
		player.nomeClip2 = new AudioClip("Metronome Low", 0.1f);
		player.nomeClip3 = new AudioClip("Woodblock High", 0.1f);
		player.nomeClip4 = new AudioClip("Woodblock Low", 0.1f);
		player.rateAppFrequency = 600;

		// The chained assignment stores the new object in the field and keeps a local for the
		// children below.
		GameObject desktop = player.desktopUIParent = Obj("Desktop", ui);
		player.controlsParent = Obj("Controls", desktop);
		player.playButton = Btn("Play", player.controlsParent, "Play");
		player.stopButton = Btn("Stop", player.controlsParent, "Stop");
		GameObject options = player.controlOptionsParent = Obj("Control Options", desktop);
		// Range 30 to 180, starting at 120, with no value text child; the BPM text is a separate
		// sibling.
		player.bpmSlider = Sld("BPM Slider", options, 30, 180, 120, false);
		player.bpmText = Txt("BPM", options, "");
		// Its "Value" child starts as "4".
		player.beatsPerMeasureSlider = Sld("Beats Per Measure Slider", options, 2, 8, 4, true);
		player.loopToggle = Tgl("Loop", options, true, "Loop");
		player.measuresSlider = Sld("Measures Slider", options, 1, 8, 8, false);
		player.measuresText = Txt("Measures", options, "");
		// These two fields hold the components rather than GameObjects, so the component is taken
		// from the returned object.
		player.tglCountIn = Tgl("Count In", options, false, "Count In").GetComponent<Toggle>();
		player.sldCountInMeasures = Sld("Count In Measures", options, 1, 4, 1, true).GetComponent<Slider>();
		player.menuButtonOff = Btn("Menu Button", desktop, "Menu");
		player.menuButtonOn = Btn("Menu Button (open)", desktop, "Menu");
		// The menu window shows its entries as a single caption. Like every Window, it starts
		// inactive.
		player.menuParent = Window("Menu", desktop, "Volume  Metronome  Drums  Backgrounds  Preferences  Rate & Exit");
		player.volumeControlsButton = Btn("Volume Controls Button", desktop, "Volume");
		player.upgradeToProButton = Btn("Upgrade To PRO Button", desktop, "Upgrade to PRO");
		player.metronomeIconOff = Img("Metronome Off", desktop, new Sprite("Metronome Off"));
		player.metronomeIconOn = Img("Metronome On", desktop, new Sprite("Metronome On"));

		// A null caption gives a window with no Caption child.
		player.playingInfoParent = Window("Playing Info", ui, null);
		player.playingBeat = Txt("Beat", player.playingInfoParent, "");
		player.playingMeasureTotal = Txt("Total Measures Played", player.playingInfoParent, "");
		player.playingMeasure = Txt("Measure", player.playingInfoParent, "");
		player.playingMeasures = Txt("Of Measures", player.playingInfoParent, "");
		player.measuresInfoParent = Obj("Measures Info", player.playingInfoParent);
		player.strumPatternParent = Obj("Playing Strum Pattern", player.playingInfoParent);

		player.volumeControlsParent = Window("Volume Controls", ui, "Volume");
		player.chordVolumeSlider = Sld("Chord Volume", player.volumeControlsParent, 0, 1, 1, false);
		player.metronomeVolumeSlider = Sld("Metronome Volume", player.volumeControlsParent, 0, 1, 1, false);
		player.drumVolumeSlider = Sld("Drum Volume", player.volumeControlsParent, 0, 1, 1, false);

		GameObject preferences = player.preferencesParent = Window("Preferences", ui, "Preferences");
		player.bpmSliderPrecisionSlider = Sld("BPM Precision Slider", preferences, 1, 10, 5, false);
		player.bpmSliderPrecisionText = Txt("BPM Precision", preferences, "");
		player.sampleRate24Toggle = Tgl("24000 Hz", preferences, true, "24000 Hz");
		player.sampleRate44Toggle = Tgl("44100 Hz", preferences, false, "44100 Hz");
		player.tipToggleParent = Tgl("Show Tips", preferences, true, "Show Tips");
		player.resetConfirmParent = Window("Reset Confirm", ui, "Delete all saved progressions, patterns, chords and settings?");
		player.rateAppParent = Window("Rate App", ui, "Enjoying Chord Progression Studio? Please rate it!");
		player.metronomeOptionsParent = Window("Metronome Options", ui, "Metronome Sounds");
		player.metronomeSoundSet1Toggle = Tgl("Metronome Set 1", player.metronomeOptionsParent, true, "Clicks");
		player.metronomeSoundSet2Toggle = Tgl("Metronome Set 2", player.metronomeOptionsParent, false, "Woodblocks");
		player.upgradeToProParent = Window("Upgrade To PRO", ui, "The free version's limit is reached: upgrade to PRO for unlimited progressions, chords, strum patterns and drum tracks.");
		player.fretMasterParent = Window("FretMaster", ui, "Learn the fretboard with FretMaster!");
		player.updateNoticeParent = Window("Update Notice", ui, "New in this version: share and download chord progressions.");

		// Chords
		GameObject chordsObject = Tagged("Chord Controller", "Chords");
		ChordController chords = chordsObject.AddComponent<ChordController>();
		chords.targetObject = Obj("Strum Particles", chordsObject);
		chords.targetObject.AddComponent<ParticleEmitter>();
		chords.ChordsList = StudioData.StockChords();
		// Taken from the list as it stands right after StockChords fills it.
		chords.numberOfStockChords = chords.ChordsList.Count;
		chords.masterKeyList = StudioData.MasterKeys();
		chords.chromaticNoteList = StudioData.ChromaticNotes();
		chords.bonusChordsList = StudioData.BonusProgressions();
		chords.bonusStrumFileList = StudioData.BonusStrumFiles();
		// Sixteen slots, the same as the strum button rows built below.
		chords.strumPattern = new int[16];
		chords.nextChordScrollSpeedMod = 1;
		chords.customChordSprite = chords.customGraphic = new Sprite("Custom Chord");
		chords.newChordGraphic = new Sprite("New Chord");
		chords.strumSpriteDown = new Sprite("Down");
		chords.strumSpriteUp = new Sprite("Up");
		chords.strumSpriteMute = new Sprite("Mute");
		chords.strumColorActive = Color.white;
		chords.strumColorInactive = Color.gray;
		chords.strumColorMute = Color.red;
		chords.strumColorPlaying = Color.yellow;
		chords.strumColorMutePlaying = new Color(1f, 0.5f, 0f);
		chords.chordEditorSelectedColor = Color.green;
		chords.chordEditorInactiveColor = Color.white;

		GameObject playing = chords.playingParent = Window("Playing", ui, null);
		chords.playingCurrentChord = Img("Current Chord", playing, null);
		chords.playingCurrentChordText = Txt("Current Chord Name", playing, "");
		chords.playingNextChord = Img("Next Chord", playing, null);
		chords.playingNextChordText = Txt("Next Chord Name", playing, "");
		chords.nextChordPositionFinalReference = Obj("Next Chord Final Position", playing);
		chords.nextChordPositionFinalReference.transform.position = new Vector3(400, 0, 0);
		chords.nextChordPositionOneReference = Obj("Next Chord One Beat Position", playing);
		// The one-beat reference sits 128 units right of the final position on x.
		chords.nextChordPositionOneReference.transform.position = new Vector3(528, 0, 0);
		// These sixteen images go under the player's strum pattern parent, inside the Playing Info
		// window, not under the chords' playing window.
		chords.playingStrumButtons = Row("Playing Strum", player.strumPatternParent, 16, typeof(Image));

		chords.currentChordProgressionParent = Obj("Current Progression", desktop);
		chords.currentChordProgressionContent = Obj("Content", chords.currentChordProgressionParent);
		// The root is created without a parent and registered as a prefab. Children are then
		// attached to the object that Prefab returns.
		chords.currentChordProgressionPrefab = Prefab(Img("Progression Chord", null, null));
		Txt("Name", chords.currentChordProgressionPrefab, "");
		chords.currentStrumPatternParent = Obj("Current Strum Pattern", desktop);
		chords.currentStrumButtons = Row("Strum", chords.currentStrumPatternParent, 16, typeof(Image));

		GameObject strumEditor = chords.strumEditorParent = Window("Strum Pattern Editor", ui, "Strum Pattern Editor");
		chords.strumEditorName = Txt("Pattern Name", strumEditor, "");
		chords.strumEditorButtons = Row("Strum Slot", strumEditor, 16, typeof(Image), typeof(Button));
		chords.strumEditorMenuOff = Btn("Strum Editor Menu Button", strumEditor, "Menu");
		chords.strumEditorMenuOn = Btn("Strum Editor Menu Button (open)", strumEditor, "Menu");
		chords.strumEditorMenuParent = Window("Strum Editor Menu", strumEditor, "Save As  Load");
		chords.strumLoadWindowParent = Window("Load Strum Pattern", ui, "Load Strum Pattern");
		chords.strumLoadContentParent = Obj("Content", chords.strumLoadWindowParent);
		chords.strumLoadScrollbar = Bar("Scrollbar", chords.strumLoadWindowParent);
		chords.strumLoadFilePrefab = FileRow("Strum File", typeof(StrumFilePrefabController));

		GameObject editor = chords.chordProgressionEditorParent = Window("Progression Editor", ui, "Chord Progression Editor");
		chords.editorNameText = Txt("Progression Name", editor, "");
		chords.editorCurrentProgressionText = Txt("Chords", editor, "");
		chords.beatsPerMeasureText = Txt("Beats Per Measure", editor, "");
		chords.totalMeasuresText = Txt("Measures", editor, "");
		chords.notesText = Txt("Notes", editor, "");
		chords.editorProgressionContentParent = Obj("Content", editor);
		chords.editorProgressionScrollBar = Bar("Scrollbar", editor);
		chords.editorMenuOff = Btn("Editor Menu Button", editor, "Menu");
		chords.editorMenuOn = Btn("Editor Menu Button (open)", editor, "Menu");
		chords.editorMenuParent = Window("Editor Menu", editor, "Save As  Load  Share  Download  Clear");
		chords.updatingProgressionParent = Window("Updating", editor, "Updating...");
		// The measure number, beat number and chord children carry the tags Measure, Beat and
		// ProgressionChord.
		GameObject beat = chords.beatChordPrefab = Prefab(Obj("Beat", null));
		Txt("Measure Number", beat, "").tag = "Measure";
		Txt("Beat Number", beat, "").tag = "Beat";
		GameObject beatChord = Img("Chord", beat, null);
		beatChord.tag = "ProgressionChord";
		beatChord.AddComponent<Button>();
		beatChord.AddComponent<ChordProgressionButtonController>();
		Txt("Chord Name", beatChord, "");
		chords.deleteMeasurePrefab = Prefab(Btn("Delete Measure", null, "- Measure"));
		chords.deleteMeasurePrefab.AddComponent<DeleteMeasureController>();
		chords.addMeasurePrefab = Prefab(Btn("Add Measure", null, "+ Measure"));
		chords.addMeasurePrefab.AddComponent<AddMeasureController>();

		GameObject library = chords.chordLibraryParent = Window("Chord Library", ui, "Chord Library");
		chords.chordLibraryContentParent = Obj("Content", library);
		chords.chordLibraryScrollBar = Bar("Scrollbar", library);
		// The order Open, Barre, Power, Other matches the handlers bound to indexes 0 to 3 in the
		// wiring.
		chords.filterTypesToggles = new[] { Tgl("Open", library, true, "Open"), Tgl("Barre", library, true, "Barre"), Tgl("Power", library, true, "Power"), Tgl("Other", library, true, "Other") };
		List<Key> keys = StudioData.MasterKeys();
		// One toggle per master key, all off at first, and each gets a KeyFilterToggleController.
		chords.filterKeysToggles = new GameObject[keys.Count];
		for (int i = 0; i < keys.Count; i++) {
			chords.filterKeysToggles[i] = Tgl("Key " + keys[i].name, library, false, keys[i].name);
			chords.filterKeysToggles[i].AddComponent<KeyFilterToggleController>();
		}
		chords.filterStrictToggle = Tgl("Strict Key Filter", library, true, "Strict");
		GameObject libraryButton = chords.chordLibraryPrefab = Prefab(Img("Library Chord", null, null));
		libraryButton.AddComponent<Button>();
		ChordLibraryButtonController libraryScript = libraryButton.AddComponent<ChordLibraryButtonController>();
		// The chord name text and the delete button start hidden; the edit button stays visible.
		Txt("Chord Name", libraryButton, "").SetActive(false);
		libraryScript.editButton = Btn("Edit", libraryButton, null);
		libraryScript.deleteButton = Btn("Delete", libraryButton, null);
		libraryScript.deleteButton.SetActive(false);

		chords.loadProgressionWindow = Window("Load Progression", ui, "Load Chord Progression");
		chords.progressionFileContentParent = Obj("Content", chords.loadProgressionWindow);
		chords.progressionFileScrollbar = Bar("Scrollbar", chords.loadProgressionWindow);
		chords.progressionFilePrefab = FileRow("Progression File", typeof(ProgressionFilePrefabController));

		GameObject chordEditor = chords.chordEditorParent = Window("Chord Editor", ui, "Chord Editor");
		chords.chordEditorName = Txt("Chord Name", chordEditor, "");
		chords.chordEditorType = Txt("Chord Type", chordEditor, "");
		chords.chordEditorTypeMenu = Window("Type Menu", chordEditor, "Open  Barre  Power  Other");
		chords.chordEditorKeys = Txt("Chord Keys", chordEditor, "");
		chords.chordEditorKeysMenu = Window("Keys Menu", chordEditor, "Keys");
		// Key names and key toggles share MasterKeys' order, so index i means the same key in both
		// arrays.
		chords.chordEditorKeyStringList = new string[keys.Count];
		chords.chordEditorKeysMenuToggles = new GameObject[keys.Count];
		for (int i = 0; i < keys.Count; i++) {
			chords.chordEditorKeyStringList[i] = keys[i].name;
			chords.chordEditorKeysMenuToggles[i] = Tgl("Key " + keys[i].name, chords.chordEditorKeysMenu, false, keys[i].name);
		}
		chords.chordEditorMenuOff = Btn("Chord Editor Menu Button", chordEditor, "Menu");
		chords.chordEditorMenuOn = Btn("Chord Editor Menu Button (open)", chordEditor, "Menu");
		chords.chordEditorMenuParent = Window("Chord Editor Menu", chordEditor, "Add To Library  Reset");
		// Strings run from high e to low E. Index i is the same string in OpenNoteIndexes, the
		// editor strings and the audio manager's openNotes.
		string[] stringNames = { "e", "B", "G", "D", "A", "E" };
		chords.chordEditorStringList = new ChordEditorString[stringNames.Length];
		for (int i = 0; i < stringNames.Length; i++) {
			ChordEditorString editorString = chords.chordEditorStringList[i] = new ChordEditorString();
			GameObject stringObject = Obj("String " + stringNames[i], chordEditor);
			editorString.openNoteIndex = StudioData.OpenNoteIndexes[i];
			editorString.muteLabel = Txt("Mute", stringObject, "X");
			// Thirteen buttons per string, named Fret 0 to Fret 12, each with its own
			// ChordEditorButtonController.
			editorString.fretButtons = new GameObject[Frets];
			for (int fret = 0; fret < Frets; fret++) {
				editorString.fretButtons[fret] = Btn("Fret " + fret, stringObject, "");
				editorString.fretButtons[fret].AddComponent<ChordEditorButtonController>();
			}
		}

		// Audio
		GameObject audioObject = Tagged("Audio Manager", "AudioManager");
		AudioManager audio = audioObject.AddComponent<AudioManager>();
		audioObject.AddComponent<AudioSource>();
		audio.openNotes = new AudioClip[stringNames.Length];
		for (int i = 0; i < stringNames.Length; i++) audio.openNotes[i] = new AudioClip("Open " + stringNames[i], 3f);
		audio.fretMods = new float[Frets];
		// Each entry is the equal-tempered ratio 2^(fret/12): fret 0 gives 1, fret 7 about 1.498,
		// fret 12 exactly 2.
		for (int fret = 0; fret < Frets; fret++) audio.fretMods[fret] = (float)Math.Pow(2, fret / 12.0);
		// Four strum sources, each with six AudioSources, one per string, make 24 child objects
		// named like "Strum 0 String e".
		audio.strumSources = new StrumSource[4];
		for (int i = 0; i < audio.strumSources.Length; i++) {
			audio.strumSources[i] = new StrumSource();
			audio.strumSources[i].sources = new AudioSource[stringNames.Length];
			for (int s = 0; s < stringNames.Length; s++) audio.strumSources[i].sources[s] = Obj("Strum " + i + " String " + stringNames[s], audioObject).AddComponent<AudioSource>();
		}
		audio.upStrumVolumeMod = 0.8f;
		audio.strumSpeedModifier = 0.0002f;

		// Drums
		GameObject drumsObject = Tagged("Drums", "Drums");
		DrumsController drums = drumsObject.AddComponent<DrumsController>();
		drums.DrumSoundList = StudioData.DrumSounds();
		drums.bonusSequences = StudioData.BonusDrumSequences();
		drums.colorRest = Color.gray;
		drums.colorKick = Color.red;
		drums.colorSnare = Color.blue;
		drums.colorHiHat = Color.yellow;
		drums.colorTom = Color.green;
		drums.colorShaker = new Color(1f, 0.5f, 0f);
		drums.notChoosingColor = Color.white;
		drums.choosingColor = Color.yellow;
		drums.drumsIconOff = Img("Drums Off", desktop, new Sprite("Drums Off"));
		drums.drumsIconOn = Img("Drums On", desktop, new Sprite("Drums On"));
		GameObject drumEditor = drums.editorParent = Window("Drum Track Editor", ui, "Drum Track Editor");
		drums.editorTrackName = Txt("Track Name", drumEditor, "");
		// Sixteen step buttons, each given a "Sound" text child in the next line.
		drums.editorBeats = Row("Step", drumEditor, 16, typeof(Button));
		foreach (GameObject step in drums.editorBeats) Txt("Sound", step, "");
		drums.playButton = Btn("Play Loop", drumEditor, "Play");
		drums.stopButton = Btn("Stop Loop", drumEditor, "Stop");
		// Only the play button is visible at first.
		drums.stopButton.SetActive(false);
		drums.editorMenuOff = Btn("Drum Menu Button", drumEditor, "Menu");
		drums.editorMenuOn = Btn("Drum Menu Button (open)", drumEditor, "Menu");
		drums.editorMenuParent = Window("Drum Editor Menu", drumEditor, "Save As  Load  Clear  Reset");
		drums.libraryParent = Window("Drum Sounds", ui, "Choose a drum sound");
		drums.libraryChoosingObjects = Row("Step Marker", drums.libraryParent, 16, typeof(Text));
		// The markers read 1 to 16.
		for (int i = 0; i < drums.libraryChoosingObjects.Length; i++) drums.libraryChoosingObjects[i].GetComponent<Text>().text = "" + (i + 1);
		drums.loadParent = Window("Load Drum Track", ui, "Load Drum Track");
		drums.loadContentParent = Obj("Content", drums.loadParent);
		drums.loadScrollbar = Bar("Scrollbar", drums.loadParent);
		drums.drumFilePrefab = FileRow("Drum File", typeof(DrumFilePrefabController));

		// Customizations
		GameObject customObject = Tagged("Customizations", "Customizations");
		CustomizationsController custom = customObject.AddComponent<CustomizationsController>();
		custom.backgroundImageLocks = StudioData.BackgroundLocks();
		// One sprite per lock entry, named "Background 1" onward.
		custom.backgroundImages = new Sprite[custom.backgroundImageLocks.Length];
		for (int i = 0; i < custom.backgroundImages.Length; i++) custom.backgroundImages[i] = new Sprite("Background " + (i + 1));
		custom.unlockCheckInterval = 10;
		custom.requirementWindowTimeout = 4;
		custom.unlockDisplayDelay = 1;
		custom.backgroundImageUnlockedTimeout = 5;
		custom.sliderTimeout = 1;
		custom.normalColor = Color.white;
		custom.chosenColor = Color.yellow;
		custom.backgroundImageObject = background;
		custom.foregroundObject = foreground;
		custom.chosenBackgroundImage = Img("Current Background", preferences, null);
		custom.chooseBackgroundWindow = Window("Choose Background", ui, "Choose a background");
		// Each choice gets a border image, a button showing its background, and "Locked" and "PRO"
		// texts.
		custom.backgroundChoices = new BackgroundChoice[custom.backgroundImages.Length];
		for (int i = 0; i < custom.backgroundChoices.Length; i++) {
			BackgroundChoice choice = custom.backgroundChoices[i] = new BackgroundChoice();
			GameObject choiceObject = Obj("Background " + (i + 1), custom.chooseBackgroundWindow);
			choice.borderObject = Img("Border", choiceObject, null);
			choice.buttonObject = Img("Button", choiceObject, custom.backgroundImages[i]);
			choice.buttonObject.AddComponent<Button>();
			choice.lockedObject = Txt("Locked", choiceObject, "Locked");
			choice.proOnlyObject = Txt("PRO Only", choiceObject, "PRO");
		}
		// Range 0 to 170, starting at 100, hidden until shown.
		custom.opacitySlider = Sld("Opacity Slider", ui, 0, 170, 100, false);
		custom.opacitySlider.SetActive(false);
		custom.unlockRequirementWindow = Window("Unlock Requirement", ui, null);
		custom.unlockRequirementObject = Txt("Requirement", custom.unlockRequirementWindow, "");
		custom.backgroundImageUnlockedParent = Window("Background Unlocked", ui, "New background unlocked!");
		custom.backgroundImageUnlockedImageObject = Img("Unlocked Image", custom.backgroundImageUnlockedParent, null);

		// SQL
		GameObject sqlObject = Tagged("SQL Controller", "SQLController");
		// Both SQL components share one object. The first four variable names of the second list
		// match the first list in the same order.
		SQLControllerJava sql = sqlObject.AddComponent<SQLControllerJava>();
		sql.freeVersionDownloadInterval = 24;
		sql.variableNames = new[] { "progressionID:", "name:", "beatsPerMeasure:", "serializedProgression:", "notes:", "uploadedByID:", "uploadDate:" };
		SQLController index = sqlObject.AddComponent<SQLController>();
		index.variableNames = new[] { "progressionID:", "name:", "beatsPerMeasure:", "serializedProgression:" };
		GameObject download = sql.loadProgressionWindow = Window("Download Progressions", ui, "Shared Progressions");
		sql.progressionFileContentParent = Obj("Content", download);
		sql.progressionFileScrollbar = Bar("Scrollbar", download);
		sql.refreshButton = Btn("Refresh", download, "Refresh");
		sql.refreshLoadingText = Txt("Loading", download, "Loading...");
		sql.refreshLoadingText.SetActive(false);
		GameObject row = sql.progressionFilePrefab = Prefab(Obj("Shared Progression", null));
		SQLProgressionFilePrefabController rowScript = row.AddComponent<SQLProgressionFilePrefabController>();
		rowScript.nameObject = Obj("Name", row);
		Txt("Text", rowScript.nameObject, "");
		rowScript.bpmObject = Obj("Beats", row);
		Txt("Text", rowScript.bpmObject, "");
		rowScript.progressionObject = Txt("Chords", row, "");
		rowScript.uploadDateObject = Txt("Date", row, "");
		rowScript.notesObject = Txt("Notes", row, "");
		rowScript.downloadObject = Btn("Download", row, null);
		rowScript.downloadObject.AddComponent<SQLProgressionDownloadButton>();
		// Has no caption and holds the three connection status windows as children.
		sql.noConnectionParent = Window("No Connection", ui, null);
		sql.unableToConnectParent = Window("Unable To Connect", sql.noConnectionParent, "Unable to connect to the shared progressions.");
		sql.reconnectingParent = Window("Reconnecting", sql.noConnectionParent, "Reconnecting...");
		sql.connectionSuccessfulParent = Window("Connection Successful", sql.noConnectionParent, "Connected!");
		GameObject share = sql.shareProgressionWindow = Window("Share Progression", ui, "Share Progression");
		sql.shareInputParent = Obj("Share Input", share);
		sql.shareName = Txt("Name Label", sql.shareInputParent, "Name");
		sql.shareNameInput = Obj("Name Input", sql.shareInputParent);
		sql.shareNameInput.AddComponent<InputField>();
		sql.shareBPM = Txt("Beats Per Measure", sql.shareInputParent, "");
		sql.shareChords = Txt("Chords", sql.shareInputParent, "");
		sql.shareNotesInput = Obj("Notes Input", sql.shareInputParent);
		sql.shareNotesInput.AddComponent<InputField>();
		sql.shareButton = Btn("Share", sql.shareInputParent, "Share");
		sql.sharedParent = Window("Shared", share, "Your progression was shared!");
		sql.cantShareProgressionParent = Window("Can't Share", share, "Progressions with custom chords can't be shared.");

		// Tips
		GameObject tipsObject = Tagged("Tips Controller", "Tips");
		TipsController tips = tipsObject.AddComponent<TipsController>();
		tips.tipDelay = 3;
		tips.tipDuration = 10;
		tips.tipToggleParent = player.tipToggleParent;
		tips.tipList = new List<Tip>();
		GameObject tipWindows = Obj("Tips", ui);
		// One inactive window per tip text, grouped under "Tips", with the tip's name and state
		// copied over.
		foreach (var tipText in StudioData.TipTexts) {
			Tip tip = new Tip();
			tip.name = tipText.name;
			tip.state = tipText.state;
			tip.windowObject = Window("Tip: " + tipText.name, tipWindows, tipText.text);
			tips.tipList.Add(tip);
		}
		// Fourteen windows are listed here, among them the download window, by its local name.
		tips.noTipsWindows = new[] { preferences, player.upgradeToProParent, player.resetConfirmParent, player.rateAppParent, player.fretMasterParent, player.updateNoticeParent, player.volumeControlsParent, player.metronomeOptionsParent, chords.loadProgressionWindow, chords.strumLoadWindowParent, drums.loadParent, download, sql.noConnectionParent, custom.chooseBackgroundWindow };

		Tagged("Stats", "Stats").AddComponent<Stats>();

		// Help
		GameObject helpObject = Tagged("Help", "Help");
		Help help = helpObject.AddComponent<Help>();
		help.mySkin = new GUISkin("Skin");
		help.myHDSkin = new GUISkin("HD Skin");
		help.whatsNewList = StudioData.WhatsNew;
		help.specialThanks = StudioData.SpecialThanks;
		help.comingSoon = StudioData.ComingSoon;
		help.tipList = StudioData.HelpTips();
		// Seven lists, indexes 0 to 6, go into the seven state fields in order.
		int[][] states = StudioData.HelpStateLists();
		help.stateZeroList = states[0];
		help.stateOneList = states[1];
		help.stateTwoList = states[2];
		help.stateThreeList = states[3];
		help.stateFourList = states[4];
		help.stateFiveList = states[5];
		help.stateSixList = states[6];
		help.arrowRects = new Rect[2];
		FretMasterAdController fretMaster = helpObject.AddComponent<FretMasterAdController>();
		fretMaster.viewDelay = 60;
		fretMaster.mySkin = help.mySkin;
		fretMaster.myHDSkin = help.myHDSkin;
		fretMaster.adTexture = new Texture2D("FretMaster");
		// global:: reaches the project's own Debug script instead of UnityEngine.Debug, which the
		// using directive also brings in.
		global::Debug debugBar = helpObject.AddComponent<global::Debug>();
		debugBar.mySkin = help.mySkin;
		debugBar.myHDSkin = help.myHDSkin;
		debugBar.buttonIcon = new Texture2D("Debug Icon");

		Obj("Screenshot Controller", null).AddComponent<ScreenshotController>();
		GameObject above = Obj("Render UI Above", null);
		// The camera is made on a child of the object that carries RenderUIAbove.
		above.AddComponent<RenderUIAbove>().foregroundCam = Obj("Foreground Camera", above).AddComponent<Camera>();

		// the inspector's wiring: "On Value Changed" (called by every change) and click events (called by the user's change only)
		OnChange(player.bpmSlider, player.SetBPMUsingSlider);
		OnChange(player.beatsPerMeasureSlider, player.SetBeatsPerMeasure);
		OnChange(player.measuresSlider, player.SetMeasuresUsingSlider);
		OnChange(player.loopToggle, player.ToggleLoop);
		OnChange(player.sldCountInMeasures.gameObject, player.SetCountInSliderText);
		OnChange(player.chordVolumeSlider, player.UpdateChordVolume);
		OnChange(player.metronomeVolumeSlider, player.UpdateMetronomeVolume);
		OnChange(player.drumVolumeSlider, player.UpdateDrumVolume);
		OnChange(player.bpmSliderPrecisionSlider, player.UpdateBPMSliderPrecision);
		// The sample-rate toggles are grouped, so setting one on through SetValue turns the other
		// off.
		Group(player.sampleRate24Toggle, player.sampleRate44Toggle);
		// Each handler checks isOn, so only the toggle that ends up on calls SetOutputSampleRate:
		// 0 for 24000 Hz, 1 for 44100 Hz.
		OnChange(player.sampleRate24Toggle, () => { if (player.sampleRate24Toggle.GetComponent<Toggle>().isOn) player.SetOutputSampleRate(0); });
		OnChange(player.sampleRate44Toggle, () => { if (player.sampleRate44Toggle.GetComponent<Toggle>().isOn) player.SetOutputSampleRate(1); });
		Group(player.metronomeSoundSet1Toggle, player.metronomeSoundSet2Toggle);
		OnChange(player.metronomeSoundSet1Toggle, player.UpdateMetronomeSoundSet);
		OnChange(player.metronomeSoundSet2Toggle, player.UpdateMetronomeSoundSet);
		OnChange(tips.tipToggleParent, tips.UpdateTipToggle);
		// Key toggles use OnChange and react to every change; the type and strict filters below
		// react only to user changes.
		foreach (GameObject keyToggle in chords.filterKeysToggles) OnChange(keyToggle, chords.ToggleKey);
		OnClick(chords.filterTypesToggles[0], chords.ToggleOpenChords);
		OnClick(chords.filterTypesToggles[1], chords.ToggleBarreChords);
		OnClick(chords.filterTypesToggles[2], chords.TogglePowerChords);
		OnClick(chords.filterTypesToggles[3], chords.ToggleOtherChords);
		OnClick(chords.filterStrictToggle, chords.ToggleStrictKeyFilter);
		OnClick(custom.opacitySlider, custom.SliderMoved);
		OnClick(sql.shareNameInput, sql.CheckForSharedProgressionName);
		OnClick(sql.shareNotesInput, sql.UpdateSharedNotes);
	}

	// ---- building blocks

	static GameObject Obj(string name, GameObject parent) {
		// A null parent leaves the object at the root.
		GameObject gameObject = new GameObject(name);
		if (parent != null) gameObject.transform.parent = parent.transform;
		return gameObject;
	}

	/// <summary>
	/// Tagged objects are always made at the root.
	/// </summary>
	static GameObject Tagged(string name, string tag) {
		GameObject gameObject = Obj(name, null);
		gameObject.tag = tag;
		return gameObject;
	}

	static GameObject Window(string name, GameObject parent, string caption) {
		GameObject window = Obj(name, parent);
		if (caption != null) Txt("Caption", window, caption);
		// Every window starts inactive, so Show lists none of it until it is activated.
		window.SetActive(false);
		return window;
	}

	static GameObject Txt(string name, GameObject parent, string text) {
		GameObject gameObject = Obj(name, parent);
		gameObject.AddComponent<Text>().text = text;
		return gameObject;
	}

	static GameObject Img(string name, GameObject parent, Sprite sprite) {
		GameObject gameObject = Obj(name, parent);
		gameObject.AddComponent<Image>().sprite = sprite;
		return gameObject;
	}

	/// <summary>
	/// A null label adds no "Label" child; an empty string adds an empty one.
	/// </summary>
	static GameObject Btn(string name, GameObject parent, string label) {
		GameObject gameObject = Obj(name, parent);
		gameObject.AddComponent<Button>();
		if (label != null) Txt("Label", gameObject, label);
		return gameObject;
	}

	/// <summary>
	/// A toggle always gets a Label child, even when its text is empty.
	/// </summary>
	static GameObject Tgl(string name, GameObject parent, bool isOn, string label) {
		GameObject gameObject = Obj(name, parent);
		gameObject.AddComponent<Toggle>().isOn = isOn;
		Txt("Label", gameObject, label);
		return gameObject;
	}

	static GameObject Sld(string name, GameObject parent, float min, float max, float value, bool withText) {
		GameObject gameObject = Obj(name, parent);
		Slider slider = gameObject.AddComponent<Slider>();
		// The range is set before the value.
		slider.minValue = min;
		slider.maxValue = max;
		slider.value = value;
		// The text holds the starting value, so 4 becomes "4".
		if (withText) Txt("Value", gameObject, "" + value);
		return gameObject;
	}

	static GameObject Bar(string name, GameObject parent) {
		GameObject gameObject = Obj(name, parent);
		gameObject.AddComponent<Scrollbar>();
		return gameObject;
	}

	/// <summary>
	/// Objects are numbered from 1, "Step 1" to "Step 16", and each receives every listed component
	/// type in order.
	/// </summary>
	static GameObject[] Row(string name, GameObject parent, int count, params Type[] components) {
		GameObject[] row = new GameObject[count];
		for (int i = 0; i < count; i++) {
			row[i] = Obj(name + " " + (i + 1), parent);
			foreach (Type type in components) row[i].AddComponent(type);
		}
		return row;
	}

	// a file list entry: the script on the root, a button label and a delete button
	static GameObject FileRow(string name, Type script) {
		// The row itself is a button with an empty label, and the script goes on that root.
		GameObject row = Prefab(Btn(name, null, ""));
		row.AddComponent(script);
		Btn("Delete", row, null);
		return row;
	}

	/// <summary>
	/// The root is recorded for FillEmpty, and Host.MakePrefab's result is what callers keep.
	/// </summary>
	static GameObject Prefab(GameObject root) {
		prefabs.Add(root);
		return Host.MakePrefab(root);
	}

	static void OnChange(GameObject gameObject, Action handler) {
		// Uses the slider when one exists, otherwise the toggle. Assignment replaces any earlier
		// handler.
		if (gameObject.GetComponent<Slider>() is Slider slider) slider.onValueChanged = handler; else gameObject.GetComponent<Toggle>().onValueChanged = handler;
	}

	static void OnClick(GameObject gameObject, Action handler) {
		// The key is the first of slider, toggle or input field found on the object; a second
		// registration replaces the first.
		ClickHandlers[(Component)gameObject.GetComponent<Slider>() ?? (Component)gameObject.GetComponent<Toggle>() ?? gameObject.GetComponent<InputField>()] = handler;
	}

	static void Group(GameObject first, GameObject second) {
		// Both toggles map to the same two-element array, which includes the toggle itself;
		// SetValue skips the one being turned on.
		Toggle[] group = { first.GetComponent<Toggle>(), second.GetComponent<Toggle>() };
		ToggleGroups[group[0]] = group;
		ToggleGroups[group[1]] = group;
	}

	// like the engine's serializer: public strings, arrays, lists and serializable classes left null become empty
	static void FillEmpty(object target, int depth) {
		// Depth 0 to 4 is walked, five levels in all, which also stops object cycles from
		// recursing forever.
		if (target == null || depth > 4) return;
		Type scriptType = target.GetType();
		// Components from other assemblies, such as the engine's own, are skipped; plain
		// serializable objects pass.
		if (target is Component && scriptType.Assembly != typeof(Player).Assembly) return;
		foreach (FieldInfo field in scriptType.GetFields(BindingFlags.Public | BindingFlags.Instance)) {
			// Readonly and NonSerialized fields are left as they are.
			if (field.IsNotSerialized || field.IsInitOnly) continue;
			Type type = field.FieldType;
			object value = field.GetValue(target);
			// A null string becomes "", an array becomes an empty array of its element type, and a
			// List<T> becomes a new list. A serializable non-engine class with a parameterless
			// constructor gets a new instance; any other type stays null.
			if (value == null) {
				if (type == typeof(string)) value = "";
				else if (type.IsArray) value = Array.CreateInstance(type.GetElementType(), 0);
				else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) value = Activator.CreateInstance(type);
				else if (type.IsClass && type.IsSerializable && !typeof(UnityEngine.Object).IsAssignableFrom(type) && type.GetConstructor(Type.EmptyTypes) != null) value = Activator.CreateInstance(type);
				else continue;
				field.SetValue(target, value);
			}
			// Arrays count as IList too, so each ChordEditorString in chordEditorStringList is
			// filled at depth 1.
			if (value is IList list && !(value is string)) { foreach (object item in list) if (IsSerializableClass(item)) FillEmpty(item, depth + 1); }
			else if (IsSerializableClass(value)) FillEmpty(value, depth + 1);
		}
	}

	static bool IsSerializableClass(object value) {
		// Strings and engine objects are excluded even though they are classes.
		return value != null && value.GetType().IsClass && value.GetType().IsSerializable && !(value is string) && !(value is UnityEngine.Object);
	}
}

}
