/*
 * Runs the chord side of a six-string practice player. It keeps the current progression as one
 * Chord per quarter beat in measureChords and an eighth-note strum pattern in strumPattern, and
 * schedules strums on the AudioManager when the Player component reports beats through
 * SetBeatVariables, UpdateQuarterBeat and UpdateEighthBeat. Around that it drives several touch
 * screens: the playing display, the progression editor, the strum editor, a filtered chord library
 * and a fret-by-fret chord editor, each rebuilt from prefabs when it opens. Progressions, strum
 * patterns and custom chords are BinaryFormatter objects stored as Base64 strings under numbered
 * PlayerPrefs keys with a count key, and progressions record chords by Chord.index, which is
 * matched against ChordsList on load. Start has to run before the beat callbacks because it fills
 * ChordsList, the file lists, measureChords and strumPattern, and the pause and quit handlers
 * write the "Autosave" entries that Start reads back.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System;

[System.Serializable]
public class ChordController : MonoBehaviour {

	Player playerScript;
	CustomizationsController customizationsScript;
	public GameObject targetObject;
	AudioManager audioScript;
	AudioSource[] mySources;
	int sourceIndex = 0;
	/// <summary>
	/// Read from the "chordVolume" preference in Start and copied to the audio manager;
	/// NonSerialized keeps Unity from storing an inspector value for it.
	/// </summary>
	[System.NonSerialized] public float masterVolume;
	
	//Chord Progressions

	int beat = 1;
	/// <summary>
	/// Set by SetBeatVariables; a measure has twice this many strum slots, one per eighth note.
	/// </summary>
	int beatsPerMeasure;
	int totalBeats;
	int measures;
	/// <summary>
	/// One entry per eighth-note slot: 0 down, 1 up, 2 mute, 3 silent. Only values below 3 are
	/// scheduled, and CycleStrumEditorButton keeps down strums on even slots and up strums on odd
	/// ones.
	/// </summary>
	public int[] strumPattern;
	/// <summary>
	/// Slot of strumPattern that was scheduled last. SetBeatVariables sets it to 2 because it
	/// schedules slots 0 to 2 itself, and each beat callback advances it before use, wrapping at
	/// beatsPerMeasure * 2.
	/// </summary>
	public int strumIndex;
	/// <summary>
	/// Saved patterns read in Start, followed by the bonus patterns; the list position is the file
	/// index the load window passes to ChooseStrumFile and DeleteStrumFile.
	/// </summary>
	public List<StrumFile> strumFileList;
	public StrumFile[] bonusStrumFileList;
	public string loadedStrumPatternName;
	bool savingStrumPattern = false;
	
	/// <summary>
	/// The progression, one Chord per quarter beat; its length is measures times beats per measure,
	/// and empty beats hold the chord named "Rest", the ChordsList[35] entry that ChooseChord
	/// stores for the rest button.
	/// </summary>
	public Chord[] measureChords;
	public string currentNotes;
	/// <summary>
	/// Chord shown as playing; it changes only on beats that are not rests, so it carries over
	/// rests.
	/// </summary>
	Chord currentChord;
	/// <summary>
	/// Chord strummed on the off-beat eighths between quarter beats; set when a quarter-beat strum
	/// of nextChord is scheduled.
	/// </summary>
	Chord eighthChord;
	/// <summary>
	/// First chord that isn't a rest after the current beat, found with wrap-around by
	/// UpdateQuarterBeat.
	/// </summary>
	Chord nextChord;
	float nextChordScrollSpeed;
	public float nextChordScrollSpeedMod;
	/// <summary>
	/// 1 lets the next-chord image slide toward the current-chord position; 0 keeps it at the
	/// one-beat position. Stored as the "nextChordScroll" preference.
	/// </summary>
	int nextChordScroll;
	Chord nextVisualChord;
	/// <summary>
	/// Beat position of the chord shown as next; its distance from the current beat sets how many
	/// slot spacings out the image is placed.
	/// </summary>
	int nextVisualIndex;
	/// <summary>
	/// Position in measureChords that the next ChooseChord call writes; set by ChooseNewChord.
	/// </summary>
	int choosingChord;
	bool showProgressionMenu;
	
	/// <summary>
	/// Number of built-in chords at the front of ChordsList; entries from this position on are the
	/// custom chords that SaveChordsList writes.
	/// </summary>
	public int numberOfStockChords;
	/// <summary>
	/// Built-in chords followed by custom chords added in Start; progression files hold Chord.index
	/// values that are looked up by searching this list.
	/// </summary>
	public List<Chord> ChordsList;
	
	bool savingChordProgression;
	/// <summary>
	/// Open and barre chords that passed the key filter, before any ordering.
	/// </summary>
	public List<Chord> unorderedList;
	/// <summary>
	/// The list the chord library shows; the chordIndex given to each library button is a position
	/// in this list.
	/// </summary>
	public List<Chord> menuChordsList;
	
	//New Chord
	bool showNewChordWindow = false;
	Rect newChordRect;
	Chord tempChord;
	public Sprite customGraphic;
	public Sprite newChordGraphic;
	
	//Keyboard
	string myKeyboardText;
	
	/// <summary>
	/// Custom chords in ChordsList; the free version allows one, and SaveChordsList writes nothing
	/// while it is zero.
	/// </summary>
	public int numberOfCustomChords;
	float touchTime;
	
	//File System
	public List<ChordFile> chordFileList;
	public List<ChordFile> bonusChordsList;
	public int showOpenChords;
	public int showBarreChords;
	public int showPowerChords;
	public int showOtherChords;
	public int showCustomChords = 1;
	public List<string> keys;
	/// <summary>
	/// 1 means a chord has to list one of the selected keys; 0 matches chord names against the
	/// notes of the selected keys.
	/// </summary>
	int useStrictKeyFilter; bool useStrictKeyFilterBool;
	/// <summary>
	/// Each Key has a name and a notes list; scale ordering in UpdateChordMenuList reads notes 0 to
	/// 6.
	/// </summary>
	public List<Key> masterKeyList;
	
	/// <summary>
	/// Progression file whose name contains "Autosave", found in Start; loadedAutosave records
	/// whether one was found.
	/// </summary>
	ChordFile autosaveChords;
	bool loadedAutosave = false;
	
	TouchScreenKeyboard myKeyboard;
	bool keyboardOpen;
	string enteredFilename = "My Progression ";
	string enteredStrumFilename = "My Pattern ";
	bool editingChordProgressionNotes = false;
	
	public string loadedText = string.Empty;
	
	//ChordEditor
	public string[] chromaticNoteList;
	public ChordEditorString[] chordEditorStringList;
	public Chord chordEditorChord;
	
	//Current Chord UI
	public GameObject playingParent;
	public GameObject playingCurrentChord;
	public GameObject playingCurrentChordText;
	public GameObject playingNextChord;
	public GameObject playingNextChordText;
	public GameObject nextChordPositionFinalReference;
	public GameObject nextChordPositionOneReference;
	public GameObject currentChordProgressionParent;
	public GameObject currentChordProgressionContent;
	public GameObject[] currentChordProgressionPrefabs;
	public GameObject currentChordProgressionPrefab;
	public GameObject currentStrumPatternParent;
	public GameObject[] currentStrumButtons;
	public GameObject[] playingStrumButtons;
	public GameObject strumEditorParent;
	public GameObject[] strumEditorButtons;
	public GameObject strumEditorName;
	public GameObject strumEditorMenuOff;
	public GameObject strumEditorMenuOn;
	public GameObject strumEditorMenuParent;
	float strumEditorMenuTime;
	public Sprite strumSpriteDown;
	public Sprite strumSpriteUp;
	public Sprite strumSpriteMute;
	public Color strumColorActive;
	public Color strumColorInactive;
	public Color strumColorMute;
	public Color strumColorPlaying;
	public Color strumColorMutePlaying;
	public GameObject strumLoadWindowParent;
	public GameObject strumLoadContentParent;
	float strumFileContentParentMinHeight;
	public GameObject strumLoadScrollbar;
	public GameObject strumLoadFilePrefab;
	public GameObject[] strumLoadFilePrefabs;
	
	//Chord Progression Editor
	public GameObject chordProgressionEditorParent;
	public GameObject editorNameText;
	public GameObject editorCurrentProgressionText;
	public GameObject[] editorMeasures;
	public GameObject[] editorBeats;
	public GameObject[] beatChordPrefabs;
	public GameObject[] editorChords;
	public GameObject beatChordPrefab;
	public GameObject deleteMeasurePrefab;
	public GameObject addMeasurePrefab;
	public GameObject editorProgressionContentParent;
	public GameObject editorProgressionScrollBar;
	/// <summary>
	/// Progression editor scroll position, stored when the editor closes and set again while it
	/// rebuilds.
	/// </summary>
	float editorScrollbarLastPosition;
	public GameObject editorMenuOff;
	public GameObject editorMenuOn;
	public GameObject editorMenuParent;
	/// <summary>
	/// Time the editor menu opened; Update leaves the menu open for touches that end within half a
	/// second of it.
	/// </summary>
	float editorMenuOnTime;
	/// <summary>
	/// Delete-measure button from the last rebuild, destroyed before a new one is made.
	/// </summary>
	GameObject deleteMeasureButton;
	public GameObject beatsPerMeasureText;
	public GameObject totalMeasuresText;
	public GameObject notesText;
	public GameObject updatingProgressionParent;
	
	//Chord Library
	public GameObject chordLibraryParent;
	public GameObject[] chordLibraryChordPrefabs;
	public GameObject chordLibraryPrefab;
	public GameObject chordLibraryContentParent;
	public GameObject chordLibraryScrollBar;
	public GameObject[] filterTypesToggles;
	public GameObject[] filterKeysToggles;
	/// <summary>
	/// Time the key toggles were last set from code; ToggleKey ignores calls in the 0.1 seconds
	/// after it.
	/// </summary>
	public float chordLibraryDisplayTime = 35000;
	public GameObject filterStrictToggle;
	
	//Progression Files
	public GameObject loadProgressionWindow;
	public GameObject[] progressionFilePrefabs;
	public GameObject progressionFilePrefab;
	public GameObject progressionFileContentParent;
	public float progressionFileContentParentMinHeight;
	public GameObject progressionFileScrollbar;
	
	//Chord Editor
	public GameObject chordEditorParent;
	public GameObject chordEditorMenuOff;
	public GameObject chordEditorMenuOn;
	public GameObject chordEditorMenuParent;
	float chordEditorMenuTime;
	public GameObject chordEditorName;
	bool editingChordName;
	string enteredChordName;
	public GameObject chordEditorType;
	public GameObject chordEditorTypeMenu;
	public GameObject chordEditorKeys;
	public GameObject chordEditorKeysMenu;
	public GameObject[] chordEditorKeysMenuToggles;
	public string[] chordEditorKeyStringList;
	public Color chordEditorSelectedColor;
	public Color chordEditorInactiveColor;
	
	public Sprite customChordSprite;
	/// <summary>
	/// Set when the chord editor was opened from the library, so closing the editor reopens the
	/// library rather than the desktop.
	/// </summary>
	bool returnToLibrary;
	
	/// <summary>
	/// Order matters: custom chords must be in ChordsList before any progression is resolved, bonus
	/// progressions are appended before default file 5 is chosen, and bonus patterns are appended
	/// before default pattern 3, so both defaults are positions in the combined lists.
	/// </summary>
	public void Start () {
	
		//Get Play Script
		playerScript = (Player)GameObject.FindWithTag("PlayerParent").GetComponent(typeof(Player));
		
		audioScript = (AudioManager)GameObject.FindWithTag("AudioManager").GetComponent(typeof(AudioManager));
		customizationsScript = (CustomizationsController)GameObject.FindWithTag("Customizations").GetComponent(typeof(CustomizationsController));
		
		//Load and check preferences
		nextChordScroll = PlayerPrefs.GetInt("nextChordScroll", 1);
		showOpenChords = PlayerPrefs.GetInt("showOpenChords", 1);
		showBarreChords = PlayerPrefs.GetInt("showBarreChords", 1);
		showPowerChords = PlayerPrefs.GetInt("showPowerChords", 1);
		showOtherChords = PlayerPrefs.GetInt("showOtherChords", 1);
		LoadKeyChoices();
		useStrictKeyFilter = PlayerPrefs.GetInt("useStrictKeyFilter", 1);
		if (useStrictKeyFilter == 0) useStrictKeyFilterBool = false; else useStrictKeyFilterBool = true;
		
		//Load Custom Chords and check number of custom chords
		int thisNumberOfChords = ChordsList.Count;
		LoadChordsList();
		if (ChordsList.Count == thisNumberOfChords) numberOfCustomChords = 0; else numberOfCustomChords = ChordsList.Count - thisNumberOfChords;
		
		//Lists for Chord Menu
		unorderedList = new List<Chord>();
		menuChordsList = new List<Chord>();
		UpdateChordMenuList();
		
		//Load Chord Progressions
		chordFileList = new List<ChordFile>();
		LoadChords();
		
		// Any file whose name contains "Autosave" qualifies, and with no break the last one in the
		// list wins; its name and notes become the loaded ones.
		for (int i = 0; i < chordFileList.Count; i++) { 
			if (chordFileList[i].name.Contains("Autosave")) { autosaveChords = chordFileList[i]; loadedAutosave = true; loadedText = chordFileList[i].name; currentNotes = chordFileList[i].notes; }
		}
		
		//If we have autosaved progression, load it
		if (loadedAutosave) {
			// Each stored number is a Chord.index; the inner search keeps the last ChordsList
			// position with that index and falls back to position 35 when no chord has it.
			measureChords = new Chord[autosaveChords.chords.Length];
			
			for (int i = 0; i < measureChords.Length; i++) {
				int thisChordIndex = 35;
				for (int i2 = 0; i2 < ChordsList.Count; i2++) { if (ChordsList[i2].index == autosaveChords.chords[i]) thisChordIndex = i2; }
				measureChords[i] = ChordsList[thisChordIndex];
			}
			
			// A stored beats-per-measure below 2 is changed to 4 before measures are worked out.
			if (autosaveChords.beatsPerMeasure < 2) autosaveChords.beatsPerMeasure = 4;
			
			int thisBeatsPerMeasure = autosaveChords.beatsPerMeasure;
			// Integer division, so 18 stored beats at 4 per measure give 4 measures and the extra
			// two beats are not counted for the player.
			int thisTotalMeasures = autosaveChords.chords.Length / thisBeatsPerMeasure;
			playerScript.SetBeatsPerMeasureAndMeasures(autosaveChords.beatsPerMeasure, thisTotalMeasures);
		}
		
		//Add New Bonus Chords and save
		AddBonusChords();
		
		//If we haven't loaded an autosave, load default chord progression
		if (!loadedAutosave) {
			// Position 5 is counted after AddBonusChords appended the bonus files, so which file
			// it is depends on how many saved files come first.
			LoadChordProgression(5);
			loadedText = chordFileList[5].name;
			currentNotes = chordFileList[5].notes;
		}
		
		//Setup Strum Pattern Lists and load strum pattern files
		strumFileList = new List<StrumFile>();
		LoadStrumFiles();
		StrumFile thisStrumFile = null;
		bool foundAutosaveStrum = false;
		// As with progressions, any strum file whose name contains "Autosave" qualifies and the
		// last one found is used.
		for (int i = 0; i < strumFileList.Count; i++) { if (strumFileList[i].name.Contains("Autosave")) { thisStrumFile = strumFileList[i]; foundAutosaveStrum = true; } }
		LoadBonusStrumFiles();
		
		//If we have autosaved pattern, load it
		if (foundAutosaveStrum) {
			// Copied element by element so strumPattern keeps its own array; the file's pattern
			// needs at least strumPattern.Length entries.
			for (int i = 0; i < strumPattern.Length; i++) strumPattern[i] = thisStrumFile.strumPattern[i];
			loadedStrumPatternName = thisStrumFile.name;
		}
		
		//If we haven't loaded an autosave, load default strum pattern
		else {
			// Pattern 3 is a position in the list after the bonus patterns were appended.
			for (int i = 0; i < strumPattern.Length; i++) strumPattern[i] = strumFileList[3].strumPattern[i];
			loadedStrumPatternName = strumFileList[3].name;
		}
		
		//Set controller volume
		masterVolume = PlayerPrefs.GetFloat("chordVolume", 1.0f); 
		// A saved volume below 0.05 is treated as unset and reset to full volume.
		if (masterVolume < 0.05f) masterVolume = 1f;
		audioScript.chordVolume = masterVolume;
		
		//Setup Active Chord Display
		DisplayPlayingChords(false);
		
		//Set Progression Files Window
		RectTransform thisRectTransform = (RectTransform)(progressionFileContentParent.GetComponent(typeof(RectTransform)));
		// The layout heights at start become the minimum heights of the two file lists; the
		// rebuild methods do not size the lists below them.
		progressionFileContentParentMinHeight = thisRectTransform.rect.height;
		thisRectTransform = (RectTransform)(strumLoadContentParent.GetComponent(typeof(RectTransform)));
		strumFileContentParentMinHeight = thisRectTransform.rect.height;
	}
	
	/// <summary>
	/// Runs each frame: slides the next-chord image, polls the on-screen keyboard for whichever
	/// edit is open, and closes any of the three pop-up menus when a touch ends more than half a
	/// second after it opened.
	/// </summary>
	public void Update () {
		
		//Playing screen scroll next chord
		if (nextChordScroll == 1 && playingParent.activeSelf == true) {
			RectTransform thisRectTransform = (RectTransform)(playingNextChord.GetComponent(typeof(RectTransform)));
			thisRectTransform.position = new Vector3(thisRectTransform.position.x - nextChordScrollSpeed * Time.deltaTime, thisRectTransform.position.y, thisRectTransform.position.z);
			RectTransform thisFinalReference = (RectTransform)(nextChordPositionFinalReference.GetComponent(typeof(RectTransform)));
			float thisFinalPosition = thisFinalReference.position.x;
			if (thisRectTransform.position.x < thisFinalPosition) thisRectTransform.position = new Vector3(thisFinalPosition, thisRectTransform.position.y, thisRectTransform.position.z);
		}
		
		//Input for Keyboard
		if (keyboardOpen) {
		
			//To save Chord Progression
			if (savingChordProgression) {
				// Names longer than 16 characters are cut back to their first 15.
				if (myKeyboard.text.Length > 16) myKeyboard.text = myKeyboard.text.Substring(0, 15);
				enteredFilename = myKeyboard.text;
				
				// In the Windows editor the save finishes on the first frame, without waiting for
				// the keyboard to report done.
				if (myKeyboard.done ||  Application.platform == RuntimePlatform.WindowsEditor) {
					
					// An empty name becomes "My Progression " plus the file count plus one, e.g.
					// "My Progression 7" when six files exist.
					if (enteredFilename == "") enteredFilename = "My Progression " + (chordFileList.Count + 1);
					loadedText = enteredFilename;
					// SaveChords reads enteredFilename and measureChords, so the name has to be
					// set before this call.
					SaveChords();
					keyboardOpen = false;
					savingChordProgression = false;
					StartCoroutine(UpdateChordProgressionEditor());
				}
				
				// Escape ends the edit without saving and leaves loadedText unchanged.
				if (Input.GetKeyDown("escape")) {
					myKeyboard.active = false;
					savingChordProgression = false;
					keyboardOpen = false;
				}
			}	
			
			//To save Strum Pattern
			if (savingStrumPattern) {
				if (myKeyboard.text.Length > 16) myKeyboard.text = myKeyboard.text.Substring(0, 15);
				enteredStrumFilename = myKeyboard.text;
				
				if (myKeyboard.done ||  Application.platform == RuntimePlatform.WindowsEditor) {
					// An empty pattern name becomes "My Pattern " plus the pattern count plus one.
					if (enteredStrumFilename == "") enteredStrumFilename = "My Pattern " + (strumFileList.Count + 1);
					loadedStrumPatternName = enteredStrumFilename;
					SaveStrumPatterns();
					keyboardOpen = false;
					savingStrumPattern = false;
					UpdateStrumPatternEditor();
				}
				
				if (Input.GetKeyDown("escape")) {
					myKeyboard.active = false;
					savingStrumPattern = false;
					keyboardOpen = false;
				}
			}
			
			//When editing chord name in Chord Editor
			if (editingChordName) {
				// Chord names longer than 8 characters are cut back to their first 7.
				if (myKeyboard.text.Length > 8) myKeyboard.text = myKeyboard.text.Substring(0, 7);
				enteredChordName = myKeyboard.text;
				
				//Windows stuff
				if (Application.platform == RuntimePlatform.WindowsEditor) {
					// In the Windows editor the typed name gets "(n)" appended, n being the
					// ChordsList count plus one, and the edit ends at once.
					enteredChordName = enteredChordName + "(" + (ChordsList.Count + 1) + ")";
					chordEditorChord.name = enteredChordName;
					UpdateChordEditor();
					keyboardOpen = false;
					editingChordName = false;
					return;
				}
				//if done
				else if (myKeyboard.done) {
					//If entered name is empty, cancel and close keyboard
					if (enteredChordName == "") {
					// An empty name leaves chordEditorChord.name unchanged and just closes the
					// edit.
					editingChordName = false;
					keyboardOpen = false;
					return;
					//update chord editor
					} else {
					chordEditorChord.name = enteredChordName;
					UpdateChordEditor();
					keyboardOpen = false;
					editingChordName = false;
					}
				}
				if (Input.GetKeyDown("escape")) {
					myKeyboard.active = false;
					editingChordName = false;
					keyboardOpen = false;
				}
			}
			
			//When editing progression notes
			if (editingChordProgressionNotes) {
			// Notes over 60 characters are cut to the first 59, and the text is copied into
			// currentNotes on every frame while typing.
			if (myKeyboard.text.Length > 60) myKeyboard.text = myKeyboard.text.Substring(0, 59);
			currentNotes = myKeyboard.text;
			
			//windows
			if (Application.platform == RuntimePlatform.WindowsEditor) {
				// In the Windows editor the notes are replaced by a fixed sample text.
				currentNotes = "This is a generic note generated in the Windows Editor.";
				keyboardOpen = false;
				editingChordProgressionNotes = false;
				StartCoroutine(UpdateChordProgressionEditor());
				return;
			//if done
			} else if (myKeyboard.done) {
				currentNotes = myKeyboard.text;
				keyboardOpen = false;
				editingChordProgressionNotes = false;
				StartCoroutine(UpdateChordProgressionEditor());
			}
			if (Input.GetKeyDown("escape")) {
				// Escape clears the notes rather than putting back the text from before the edit.
				currentNotes = "";
				myKeyboard.active = false;
				keyboardOpen = false;
				editingChordProgressionNotes = false;
				}
			}
		}
		
		//Close Chord Progression Editor Menu
		if (editorMenuParent.activeSelf == true && Input.touchCount > 0 && Input.touches[0].phase == TouchPhase.Ended) {
			// The half-second delay keeps the touch that opened a menu from closing it when it
			// ends.
			if (Time.time > editorMenuOnTime + 0.5f) DisplayEditorMenu(false);
			}
			
		//Close Strum Pattern Editor Menu
		if (strumEditorMenuParent.activeSelf == true && Input.touchCount > 0 && Input.touches[0].phase == TouchPhase.Ended) {
			if (Time.time > strumEditorMenuTime + 0.5f) DisplayStrumEditorMenu(false);
			}
			
		//Close Chord Editor Menu
		if (chordEditorMenuParent.activeSelf == true && Input.touchCount > 0 && Input.touches[0].phase == TouchPhase.Ended) {
			if (Time.time > chordEditorMenuTime + 0.5f) DisplayChordEditorMenu(false);
			}
	}
	
	public void HideProgressionMenu() {
		showProgressionMenu = false;
		}
	
	/// <summary>
	/// Writes every preference, the custom chords, and an "Autosave" progression and strum pattern;
	/// nothing is saved during the first five seconds after launch.
	/// </summary>
	public void OnApplicationPause() {
		if (Time.time >= 5.0f) {
			PlayerPrefs.SetInt("nextChordScroll", nextChordScroll);
			PlayerPrefs.SetInt("showOpenChords", showOpenChords);
			PlayerPrefs.SetInt("showBarreChords", showBarreChords);
			PlayerPrefs.SetInt("showPowerChords", showPowerChords);
			PlayerPrefs.SetInt("showOtherChords", showOtherChords);
			PlayerPrefs.SetInt("showCustomChords", showCustomChords);
			PlayerPrefs.SetInt("numberOfCustomChords", numberOfCustomChords);
			SaveChordsList();
			PlayerPrefs.SetInt("useStrictKeyFilter", useStrictKeyFilter);
			SaveKeyChoices();
			// SaveChords and SaveStrumPatterns take their names from these fields, so the last
			// name the user typed is replaced here.
			enteredFilename = "Autosave";
			SaveChords();
			enteredStrumFilename = "Autosave";
			SaveStrumPatterns();
		}
	}
	
	/// <summary>
	/// Repeats the pause steps so quitting also leaves autosave entries for Start to load.
	/// </summary>
	public void OnApplicationQuit() {
		if (Time.time >= 5.0f) {
			PlayerPrefs.SetInt("nextChordScroll", nextChordScroll);
			PlayerPrefs.SetInt("showOpenChords", showOpenChords);
			PlayerPrefs.SetInt("showBarreChords", showBarreChords);
			PlayerPrefs.SetInt("showPowerChords", showPowerChords);
			PlayerPrefs.SetInt("showOtherChords", showOtherChords);
			PlayerPrefs.SetInt("showCustomChords", showCustomChords);
			PlayerPrefs.SetInt("numberOfCustomChords", numberOfCustomChords);
			SaveChordsList();
			PlayerPrefs.SetInt("useStrictKeyFilter", useStrictKeyFilter);
			SaveKeyChoices();
			enteredFilename = "Autosave";
			SaveChords();
			enteredStrumFilename = "Autosave";
			SaveStrumPatterns();
		}
	}
	
	///Start of main functions called by play script and while playing///
	
	public void SetBeatVariables(int thisBeatsPerMeasure, int thisTotalMeasures) {
		
		// Resets playback to beat 1 and schedules the first three strums itself: slot 0 at the
		// current DSP time, slot 1 at the player's next eighth time and slot 2 one eighth interval
		// later, which is why strumIndex starts at 2.
		beat = 1;
		beatsPerMeasure = thisBeatsPerMeasure;
		// totalBeats has to match measureChords.Length for the beat lookups in UpdateQuarterBeat
		// to stay in range.
		totalBeats = thisBeatsPerMeasure * thisTotalMeasures;
		measures = thisTotalMeasures;
		strumIndex = 2;
	
		// A rest on beat 1 schedules nothing for slot 0; particles are emitted only when slot 0 is
		// strummed.
		if (measureChords[0].name != "Rest") {
			if (strumPattern[0] < 3) {
				PlayChord(strumPattern[0], measureChords[0], AudioSettings.dspTime);
				targetObject.GetComponent<ParticleEmitter>().Emit();
				}
		}
		currentChord = measureChords[0];
		// measureChords needs at least two entries here.
		nextChord = measureChords[1];
		
		double thisNextBeatTime;
		// Slot 2 starts beat 2, so it strums beat 2's chord unless that beat is a rest, in which
		// case the first chord is strummed again.
		if (nextChord.name != "Rest") {
			if (strumPattern[2] < 3) {
				thisNextBeatTime = playerScript.nextEighthBeatdspTime + playerScript.eighthInterval;
				PlayChord(strumPattern[2], nextChord, thisNextBeatTime);
				}
			} else {
				 if (strumPattern[2] < 3) {
				 	thisNextBeatTime = playerScript.nextEighthBeatdspTime + playerScript.eighthInterval;
					PlayChord(strumPattern[2], currentChord, thisNextBeatTime);
					}
				}
				
		// Slot 1, the off-beat of beat 1, strums the first chord.
		double thisBeatTime = playerScript.nextEighthBeatdspTime;
		eighthChord = currentChord;
		if (strumPattern[1] < 3) PlayChord(strumPattern[1], eighthChord, thisBeatTime);
		
		//If there are no chords in the progression, play it to the beginning of the song
		bool didFindChord = false;
		// Finds the first chord after beat 1 for the next-chord display; a hit at position
		// totalBeats - 1 or later is swapped for position 0, e.g. with 8 beats a chord found only
		// at position 7 shows the first chord as next.
		for (int i = 1; i < measureChords.Length && didFindChord == false; i++) {
			if (measureChords[i].name != "Rest") {
			if (i > totalBeats - 2) { nextVisualChord = measureChords[0]; nextVisualIndex = 0; }
				else { nextVisualChord = measureChords[i];  nextVisualIndex = i; }
				didFindChord = true;
				break;
				}
			}
				
		// When every beat after the first is a rest, the display falls back to position 1.
		if (didFindChord == false) {
			nextVisualChord = measureChords[1];
			nextVisualIndex = 1;
			}
		
		//Start next chord location unless display option is off
		RectTransform thisRectTransform = (RectTransform)(playingNextChord.GetComponent(typeof(RectTransform)));
		RectTransform thisFinalReference = (RectTransform)(nextChordPositionFinalReference.GetComponent(typeof(RectTransform)));
		float thisFinalPosition = thisFinalReference.position.x;
		RectTransform thisOneReference = (RectTransform)(nextChordPositionOneReference.GetComponent(typeof(RectTransform)));
		float thisOnePosition = thisOneReference.position.x;
		// The image is placed multiplier slot spacings from the final reference, where multiplier
		// counts the beats until the next chord: at beat 1 with the next chord at position 3 it is
		// 3 - 1 + 1 = 3. A next position behind the current beat wraps as totalBeats - beat + next
		// + 1.
		if (nextChordScroll == 1) {
			int thisMultiplier = nextVisualIndex - beat + 1;
			if (nextVisualIndex < beat - 1) thisMultiplier = totalBeats - beat + (nextVisualIndex + 1);
			float thisLerp = thisFinalPosition + (thisMultiplier * (thisOnePosition - thisFinalPosition));
			thisRectTransform.position = new Vector3(thisLerp, thisRectTransform.position.y, thisRectTransform.position.z);
			} else { 
				thisRectTransform.position = new Vector3(thisOnePosition, thisRectTransform.position.y, thisRectTransform.position.z);
			}
	}
	
	/// <summary>
	/// Called once per quarter beat with the time passed on to ScheduleStrum; advances beat
	/// (1-based, back to 1 after totalBeats) and the strum slot, updates the current and next
	/// chords, and schedules the strum for the new slot.
	/// </summary>
	public void UpdateQuarterBeat(double thisTime, int thisMeasure) {
		beat ++;
		if (beat > totalBeats) beat = 1;
		
		strumIndex ++;
		// With 4 beats per measure the slots run 0 to 7 and then wrap to 0.
		if (strumIndex >= beatsPerMeasure * 2) strumIndex = 0;
		
		//If this isn't a rest, visually change to next chord
		if (measureChords[beat-1].name != "Rest") {
		// A rest keeps the previous chord displayed and emits no particles.
		currentChord = measureChords[beat-1];
		targetObject.GetComponent<ParticleEmitter>().Emit();
		}
		
		// thisNextBeat is the 0-based position of the beat after the current one, since beat
		// itself is 1-based; on the last beat it wraps to 0.
		int thisNextBeat = beat;
		if (thisNextBeat > totalBeats - 1) thisNextBeat = 0;
		
		//Find Next Chord and set upcoming next chord
		Chord thisLastNextChord = nextChord;
		bool thisChordChanged = false;
		
		// nextChord is searched from the next beat to the end, then from the start up to the
		// current beat; on the last beat the search covers the whole list from 0. If every beat is
		// a rest, nextChord keeps its previous value.
		if (beat < totalBeats) {
			bool didFindNextChord = false;
			for (int i = beat; i < measureChords.Length; i++) {
				if (measureChords[i].name != "Rest") {
					nextChord = measureChords[i];
					nextVisualIndex = i;
					didFindNextChord = true;
					break;
				}
			}
		
			if (didFindNextChord == false) {
				for (int i = 0; i < beat; i++) {
					if (measureChords[i].name != "Rest") {
						nextChord = measureChords[i];
						nextVisualIndex = i;
						break;
					}
				}
			}
		} else {
					for (int i = 0; i < measureChords.Length; i++) {
					if (measureChords[i].name != "Rest") {
						nextChord = measureChords[i];
						nextVisualIndex = i;
						break;
					}
				}
			}
	
		// Changes are detected by name, so two different chords with the same name count as
		// unchanged.
		if (nextChord.name != thisLastNextChord.name) thisChordChanged = true;
		
		//Play next chord on next 2nd eighth if it isn't a rest
		if (measureChords[thisNextBeat].name != "Rest") {
			// When the next beat holds a chord, nextChord is strummed and eighthChord follows it
			// so the off-beat repeats it; over a rest the current chord is strummed again and
			// eighthChord stays as it was.
			if (strumPattern[strumIndex] < 3) {
				PlayChord(strumPattern[strumIndex], nextChord, thisTime);
				eighthChord = nextChord;
				thisChordChanged = true;
				}
			} else {
				if (strumPattern[strumIndex] < 3) PlayChord(strumPattern[strumIndex], currentChord, thisTime);
				}

		//Update upcoming chord display
		UpdatePlayingChords();
		
		//If we are after the first beat of the measure and the progression scroll option is on, scroll to next chord
		if (Time.time > playerScript.startedPlayingTime + (60f / playerScript.bpm) *2 || playerScript.currentTotalMeasure != 1) {
			// The jump is skipped until two beats' time has passed in the first measure, e.g. one
			// second at 120 bpm, and afterwards happens only when the next chord changed or was
			// just scheduled.
			if (nextChordScroll == 1 && thisChordChanged == true) {
		 		RectTransform thisRectTransform = (RectTransform)(playingNextChord.GetComponent(typeof(RectTransform)));
		 		RectTransform thisFinalReference = (RectTransform)(nextChordPositionFinalReference.GetComponent(typeof(RectTransform)));
		 		float thisFinalPosition = thisFinalReference.position.x;
		 		RectTransform thisOneReference = (RectTransform)(nextChordPositionOneReference.GetComponent(typeof(RectTransform)));
		 		float thisOnePosition = thisOneReference.position.x;
		 		
				// Same slot arithmetic as SetBeatVariables; e.g. with 8 beats, beat 7 and the next
				// chord at position 1, 1 is below 6, so the multiplier is 8 - 7 + 2 = 3.
				int thisMultiplier = nextVisualIndex - beat + 1;
				if (nextVisualIndex < beat - 1) thisMultiplier = totalBeats - beat + (nextVisualIndex + 1);
				float thisLerp = thisFinalPosition + (thisMultiplier * (thisOnePosition - thisFinalPosition));
				thisRectTransform.position = new Vector3(thisLerp, thisRectTransform.position.y, thisRectTransform.position.z);
		 	}
		 }
	}
	
	/// <summary>
	/// Called between quarter beats; advances the slot and strums eighthChord, the chord last set
	/// by UpdateQuarterBeat or SetBeatVariables.
	/// </summary>
	public void UpdateEighthBeat(double thisTime, int thisMeasure) {
		strumIndex ++;
		if (strumIndex >= beatsPerMeasure * 2) strumIndex = 0;
		if (strumPattern[strumIndex] < 3) {
			PlayChord(strumPattern[strumIndex], eighthChord, thisTime);
			targetObject.GetComponent<ParticleEmitter>().Emit();
			}
		}
	
	public void PlayChord(int thisStrumType, Chord thisNextChord, double thisTime) {
		int[] tempFretIndex;
		tempFretIndex = new int[6];
		// Copies the fret positions into a new six-entry array, so ScheduleStrum gets an array
		// separate from the chord's; a chord with fewer entries leaves the rest at 0.
		for (int i = 0; i < thisNextChord.fretIndexes.Length; i++) tempFretIndex[i] = thisNextChord.fretIndexes[i];
		audioScript.ScheduleStrum(thisStrumType, tempFretIndex, thisTime);
		}
		
	public void StopPlaying() {
		audioScript.StopPlaying();
		}
	
	///Start of "While Progression Menu Open Only" functions for updating UI and editing chord progression///
	public IEnumerator UpdateChordProgressionAfterBeatChange (int beatsPerMeasure) {
		// Pads the progression to whole measures and trims trailing rest measures after the beats
		// per measure change. Example: 10 beats at 4 per measure round up to 3 measures, so 12
		// beats are needed and two rests are appended.
		int thisRoundedTotalMeasures = (int)System.Math.Ceiling(measureChords.Length*1f / beatsPerMeasure);

		int thisTotalBeatsNeeded = thisRoundedTotalMeasures * beatsPerMeasure;
		
		int thisBeatDifference = thisTotalBeatsNeeded - measureChords.Length;
		Chord[] tempMeasureChords;
		if (thisBeatDifference > 0) {
			
			//Copy over existing measure chords
			tempMeasureChords = measureChords;
			measureChords = new Chord[measureChords.Length + thisBeatDifference];
			for (int i = 0; i < tempMeasureChords.Length; i ++) measureChords[i] = tempMeasureChords[i];
			
			//Add new rests beyond existing measure chords
			for (int i = tempMeasureChords.Length; i < measureChords.Length; i ++) measureChords[i] = ChordsList[35];
		}
		
		//Remove extra rests
		int numberOfRests = 0;
		// Counts trailing rests from the end and stops at the first chord; position 0 is not
		// counted.
		for (int i = measureChords.Length-1; i > 0; i --) {
			if (measureChords[i].name == "Rest") numberOfRests ++; else break;
			}
			
		// With two or more full measures of trailing rests, all but one are cut: 16 beats at 4 per
		// measure with the last 9 resting give 2 full measures, so 4 beats go and 12 remain.
		int fullMeasuresOfRests = numberOfRests / beatsPerMeasure;
		
		if (fullMeasuresOfRests >= 2) {
			tempMeasureChords = new Chord[measureChords.Length - (fullMeasuresOfRests - 1) * beatsPerMeasure];
			for (int i = 0; i < tempMeasureChords.Length; i ++) tempMeasureChords[i] = measureChords[i];
			measureChords = tempMeasureChords;
			}
	
		// The player is updated over the following frames; the measure count is the integer
		// quotient of the new length by beats per measure.
		yield return new WaitForEndOfFrame();
		
		//Update measure number if needed
		int maxMeasures = measureChords.Length / beatsPerMeasure;
		playerScript.UpdateMeasures(maxMeasures);
		
		yield return new WaitForEndOfFrame();
		
		StartCoroutine(playerScript.SetMeasuresSliderValue());
		}
		
	//Similar to above, but updates beat right away when we need it (after chord progression updates); otherwise coroutine has issues.
	public IEnumerator GetMaxMeasures(int beatsPerMeasure) {
		// Waits a frame, then writes the measure count straight into playerScript.maxMeasures
		// rather than going through UpdateMeasures.
		yield return new WaitForEndOfFrame();
		int maxMeasures = measureChords.Length / beatsPerMeasure;
		playerScript.maxMeasures = maxMeasures;
		}
		
	/// <summary>
	/// Turns every beat into the ChordsList[35] entry used for rests, keeping the progression
	/// length.
	/// </summary>
	public void ClearProgression() {
		for (int i = 0; i < measureChords.Length; i ++) measureChords[i] = ChordsList[35];
		}
	
	///Start of Chord Library Functions///
	
	public void UpdateChordMenuList () {
		//Update chord menu list for chord library display
			unorderedList.Clear();
			// Rebuilds menuChordsList in three passes: open and barre chords that match the keys
			// (in scale order when one key is selected with the strict filter), then power, other
			// and custom chords that list a selected key, then removal of hidden chord types.
			bool thisShouldAdd;
			for (int i = 0; i < ChordsList.Count; i++){
				
				thisShouldAdd = true;
				
				//If filter for strict key is on, make sure chord has at least one of our selected keys
				if (useStrictKeyFilter == 1) {
					// Strict rule: the chord's keys and the selected keys share at least one
					// entry.
					bool foundMatchingKey = false;
					for (int i2 = 0; i2 < ChordsList[i].keys.Length; i2++) { 
						for (int i3 = 0; i3 < keys.Count; i3++) { 
							if (ChordsList[i].keys[i2] == keys[i3]) foundMatchingKey = true;
						}
					} 
					if (foundMatchingKey == false) thisShouldAdd = false;
				}
				
				//If strict filter for key is off, make sure chords match a scale from selected key
				else {
					// Loose rule: the chord name is compared with each note of each selected key;
					// a name with "#" matches through a sharp note, and for other names a
					// contained plain note sets the match and a contained sharp note clears it.
					bool foundMatchingKeyinOtherFilter = false;
					for (int thisKeyInt = 0; thisKeyInt < keys.Count; thisKeyInt ++) {
						for (int i2 = 0; i2 < masterKeyList.Count; i2++) {
							if (masterKeyList[i2].name == keys[thisKeyInt]) {
								for (int i3 = 0; i3 < masterKeyList[i2].notes.Count; i3++) {
									if (ChordsList[i].name.Contains(masterKeyList[i2].notes[i3])) {
										if (ChordsList[i].name.Contains("#")) {
											if (masterKeyList[i2].notes[i3].Contains("#")) foundMatchingKeyinOtherFilter = true;
										} else {
											if (masterKeyList[i2].notes[i3].Contains("#")) foundMatchingKeyinOtherFilter = false; else foundMatchingKeyinOtherFilter = true;
										}
									}
								}
							}
						}
					}
					if (foundMatchingKeyinOtherFilter == false) thisShouldAdd = false;
				}
				
				//Power, other and custom chords are added separately below
				if (ChordsList[i].type == 2 || ChordsList[i].type == 3 || ChordsList[i].isCustom == true) {
					// Power (type 2), other (type 3) and custom chords skip this pass and are
					// handled below.
					continue;
					} else { if (thisShouldAdd) unorderedList.Add(ChordsList[i]); }
					
				}

				menuChordsList.Clear();
				// Everything below, including the power, other and custom additions, runs only
				// when at least one open or barre chord passed the filter; otherwise
				// menuChordsList stays empty.
				if (unorderedList.Count >= 1) {
					
					//Reset added flags
					for (int i = 0; i < unorderedList.Count; i ++) unorderedList[i].wasAdded = false;
					
					//If we are using a strict filter and only have one key, order so that progression of scale is in order (C, Dm, Em...)
					if (keys.Count == 1 && useStrictKeyFilter == 1) {
						// Scale ordering walks degrees 0 to 6 of the key's notes, expecting "m"
						// after the note on degrees 1, 2 and 5 and "7" on degree 6, and for each
						// output slot takes the first unused chord that matches the current
						// degree.
						int thisKeyIndex = 0;
						for (int i = 0; i < masterKeyList.Count; i ++) if (masterKeyList[i].name == keys[0]) { thisKeyIndex = i; break; }
						int thisMasterKeyListChordIndex = 0;
						string thisShouldAppendString = string.Empty;
						int thisTimesRepeated;
						for (int i = 0; i < unorderedList.Count; i ++) {
							thisTimesRepeated = 0;
							for (int i2 = 0; i2 < unorderedList.Count; i2 ++) {
								thisTimesRepeated ++;
								// When a full scan finds no match, the degree advances and the
								// scan restarts at i2 = -1; the counter stops a search that never
								// matches after n * n steps, e.g. 25 for five chords, and that
								// slot adds nothing.
								if (thisTimesRepeated >= unorderedList.Count * unorderedList.Count) { Debug.Log("Breaking out of for loop.  thisTimesRepeated = " + thisTimesRepeated); break; }
							 	thisShouldAppendString = string.Empty;
								switch (thisMasterKeyListChordIndex) {
								case 1:
									thisShouldAppendString = "m";
									break;
								case 2:
									thisShouldAppendString = "m";
									break;
								case 5:
									thisShouldAppendString = "m";
									break;
								default:
									break;
								}
								
								if (thisMasterKeyListChordIndex == 6) thisShouldAppendString = "7";
								// The name has to equal note plus suffix exactly, and wasAdded
								// keeps a chord from being taken twice.
								if (masterKeyList[thisKeyIndex].notes[thisMasterKeyListChordIndex] + thisShouldAppendString == unorderedList[i2].name && unorderedList[i2].wasAdded == false) {
									menuChordsList.Add(unorderedList[i2]);
									unorderedList[i2].wasAdded = true;
									
									thisMasterKeyListChordIndex ++;
									if (thisMasterKeyListChordIndex > 6) thisMasterKeyListChordIndex = 0;
									break;
								} else {
									if (i2 == unorderedList.Count-1) {
										thisMasterKeyListChordIndex ++;
										if (thisMasterKeyListChordIndex > 6) thisMasterKeyListChordIndex = 0;
										i2 = -1;
									}
								}
							}
						}
					
					} else {
						// Without a single strict key the filtered order is kept unchanged.
						for (int i = 0; i < unorderedList.Count; i++) menuChordsList.Add(unorderedList[i]);
					}
					
				//Special behavior for custom filter and for power chords that only show in custom filter if selected key matches
				for (int i = 0; i < ChordsList.Count; i++){
					// These chords join only when one of their keys is selected, whichever key
					// rule is on; the Contains check stops a chord with several selected keys from
					// being added twice.
					if (ChordsList[i].type == 2 || ChordsList[i].type == 3 || ChordsList[i].isCustom == true) {
						for (int i2 = 0; i2 < ChordsList[i].keys.Length; i2++) { for (int i3 = 0; i3 < keys.Count; i3++) { if (ChordsList[i].keys[i2] == keys[i3] && !menuChordsList.Contains(ChordsList[i])) menuChordsList.Add(ChordsList[i]); } }
					}
				}
				
				if (menuChordsList.Count == 0) return;
			
				//Apply filtering by chord type (open, barre, etc)
				for (int i = menuChordsList.Count - 1; i >= 0 ; i--) {
					// Walking backwards lets RemoveAt drop entries without skipping the next one.
					// Types 0 to 3 are open, barre, power and other, each hidden when its flag is
					// 0; custom chords are filtered by their type too.
					thisShouldAdd = true;
					if (showOpenChords == 0 && menuChordsList[i].type == 0) thisShouldAdd = false;
					if (showBarreChords == 0 && menuChordsList[i].type == 1) thisShouldAdd = false;
					if (showPowerChords == 0 && menuChordsList[i].type == 2) thisShouldAdd = false;
					if (showOtherChords == 0 && menuChordsList[i].type == 3) thisShouldAdd = false;
					if (thisShouldAdd == false) { menuChordsList.RemoveAt(i); }
				}
			}
		}
	
	public void DisplayPlayingChords(bool shouldDisplay) {
		playingParent.SetActive(shouldDisplay);
		if (shouldDisplay) {
			UpdatePlayingChords();
			StartCoroutine(UpdatePlayingStrumPattern());
			RectTransform thisRectTransform = (RectTransform)(nextChordPositionFinalReference.GetComponent(typeof(RectTransform)));
		 	float thisFinalPosition = thisRectTransform.position.x;
		 	RectTransform thisOneReference = (RectTransform)(nextChordPositionOneReference.GetComponent(typeof(RectTransform)));
		 	float thisOnePosition = thisOneReference.position.x;
			// Scroll speed is one slot spacing per quarter beat, e.g. a spacing of 100 units at
			// 120 bpm gives 200 units per second.
			nextChordScrollSpeed = ((thisOnePosition - thisFinalPosition) / (60f / playerScript.bpm));
			}
		}
	
	/// <summary>
	/// Shows the current and next chord graphics; names are shown only for custom chords or chords
	/// flagged showName.
	/// </summary>
	public void UpdatePlayingChords() {
		Image thisImage = (Image)(playingCurrentChord.GetComponent(typeof(Image)));
		thisImage.sprite = currentChord.graphic;
		
		if (currentChord.showName || currentChord.isCustom) { 
			playingCurrentChordText.SetActive(true);
			Text thisImageText = (Text)(playingCurrentChordText.GetComponent(typeof(Text)));
			thisImageText.text = currentChord.name;
			} else {
				playingCurrentChordText.SetActive(false);
				}
		
		thisImage = (Image)(playingNextChord.GetComponent(typeof(Image)));
		thisImage.sprite = nextChord.graphic;
		
		if (nextChord.showName || nextChord.isCustom) { 
			playingNextChordText.SetActive(true);
			Text thisImageText = (Text)(playingNextChordText.GetComponent(typeof(Text)));
			thisImageText.text = nextChord.name;
			} else {
				playingNextChordText.SetActive(false);
				}
		}
		
	/// <summary>
	/// Turning scroll off puts the next-chord image back at the one-beat position; turning it on
	/// leaves the image where it is until a beat moves it.
	/// </summary>
	public void ToggleNextChordScroll() {
		//Toggle it
		if (nextChordScroll == 0) nextChordScroll = 1; else {
		nextChordScroll = 0;
		RectTransform thisRectTransform = (RectTransform)(playingNextChord.GetComponent(typeof(RectTransform)));
		RectTransform thisOneReference = (RectTransform)(nextChordPositionOneReference.GetComponent(typeof(RectTransform)));
		float thisOnePosition = thisOneReference.position.x;
		thisRectTransform.position = new Vector3(thisOnePosition, thisRectTransform.position.y, thisRectTransform.position.z);
		}
	}
	/// <summary>
	/// Coroutine that redraws the playing strum row one button per frame, leaving alone the slot at
	/// playerScript.currentEighthBeat - 1, and hides the buttons beyond beatsPerMeasure * 2.
	/// </summary>
	public IEnumerator UpdatePlayingStrumPattern() {
		Image thisImage = null;
		for (int thisStrumIndex = 0; thisStrumIndex < playingStrumButtons.Length; thisStrumIndex ++) {
			thisImage = (Image)(playingStrumButtons[thisStrumIndex].GetComponent(typeof(Image)));
			bool skipThisStrumIndex = false;
			int thisEighthBeatsPerMeasure = playerScript.beatsPerMeasure * 2;
			// On eighth beat 1 the slot at index beatsPerMeasure * 2 is also left alone, while
			// slot 0 is redrawn and takes the playing colour.
			if (thisStrumIndex == playerScript.currentEighthBeat - 1) skipThisStrumIndex = true;
			else if (playerScript.currentEighthBeat == 1 && thisStrumIndex == thisEighthBeatsPerMeasure) skipThisStrumIndex = true;
			if (playerScript.currentEighthBeat == 1 && thisStrumIndex == 0) skipThisStrumIndex = false;
			
			if (skipThisStrumIndex == false) {
				if (strumPattern[thisStrumIndex] == 0) {
					thisImage.sprite = strumSpriteDown;
					thisImage.color = strumColorActive;
					if (playerScript.currentEighthBeat == 1 && thisStrumIndex == 0) thisImage.color = strumColorPlaying;
					if (playerScript.currentEighthBeat == playerScript.beatsPerMeasure * 2 && thisStrumIndex == 0) thisImage.color = strumColorPlaying;
					}
					
				if (strumPattern[thisStrumIndex] == 1) {
					thisImage.sprite = strumSpriteUp;
					thisImage.color = strumColorActive;
					if (playerScript.currentEighthBeat == 1 && thisStrumIndex == 0) thisImage.color = strumColorPlaying;
					if (playerScript.currentEighthBeat == playerScript.beatsPerMeasure * 2 && thisStrumIndex == 0) thisImage.color = strumColorPlaying;
					}
					
				if (strumPattern[thisStrumIndex] == 2) {
					thisImage.sprite = strumSpriteMute;
					thisImage.color = strumColorMute;
					if (playerScript.currentEighthBeat == 1 && thisStrumIndex == 0) thisImage.color = strumColorPlaying;
					if (playerScript.currentEighthBeat == playerScript.beatsPerMeasure * 2 && thisStrumIndex == 0) thisImage.color = strumColorPlaying;
					}
					
				if (strumPattern[thisStrumIndex] == 3) {
					// Silent slots show the direction their position would take, down on even
					// slots and up on odd ones, in the inactive colour.
					if (thisStrumIndex % 2 == 0) {
						thisImage.sprite = strumSpriteDown;
						thisImage.color = strumColorInactive;
						} else {
							thisImage.sprite = strumSpriteUp;
							thisImage.color = strumColorInactive;
							}
				}
			}
			// Each button is shown or hidden only after the frame wait, so the row changes one
			// button per frame.
			yield return new WaitForEndOfFrame();
			if (thisEighthBeatsPerMeasure <= thisStrumIndex) {
				playingStrumButtons[thisStrumIndex].SetActive(false);
				}
			else {
				playingStrumButtons[thisStrumIndex].SetActive(true);
			}

		}
	}
		
	/// <summary>
	/// Highlights slot 0 only when it is a down strum.
	/// </summary>
	public void ShowFirstStrumOnPlay() {
		Image thisImage = (Image)(playingStrumButtons[0].GetComponent(typeof(Image)));
		if (strumPattern[0] == 0) {
			thisImage.sprite = strumSpriteDown;
			thisImage.color = strumColorActive;
			thisImage.color = strumColorPlaying;
			}
		}
		
	public void AdvancePlayingStrumPattern () {
		StartCoroutine(UpdatePlayingStrumPattern());
		Image thisImage = null;
		// Starts the row redraw, then at once marks the slot at currentEighthBeat, wrapping to 0
		// past the last button; a silent slot gets no highlight.
		int thisStrumIndex = playerScript.currentEighthBeat;
		if (thisStrumIndex > playingStrumButtons.Length - 1) thisStrumIndex = 0;
		thisImage = (Image)(playingStrumButtons[thisStrumIndex].GetComponent(typeof(Image)));
		int thisStrumInt = strumPattern[thisStrumIndex];
		if (thisStrumInt == 0) {
			thisImage.sprite = strumSpriteDown;
			thisImage.color = strumColorPlaying;
			}
		else if (thisStrumInt == 1) {
			thisImage.sprite = strumSpriteUp;
			thisImage.color = strumColorPlaying;
			}
		else if (thisStrumInt == 2) {
			thisImage.sprite = strumSpriteMute;
			thisImage.color = strumColorPlaying;
			}
	}
		
	public IEnumerator DisplayCurrentChordProgression(bool shouldDisplay) {
		if (shouldDisplay) {
			currentChordProgressionParent.SetActive(true);
			// The panel is made active and a frame passes before it is filled.
			yield return new WaitForEndOfFrame();
			
			UpdateCurrentChordProgression();
		} else currentChordProgressionParent.SetActive(false);
	}
		
	/// <summary>
	/// Rebuilds the playing-screen chord strip from the progression with rests left out, resets the
	/// current and next chords to its first two chords, and seeds chordEditorChord from the first
	/// chord.
	/// </summary>
	public void UpdateCurrentChordProgression() { //On menu open reset button
		//Remove rests and make list for current chord progression window
		List<Chord> thisSimpleList = new List<Chord>();
			for (int i = 0; i < measureChords.Length; i ++) { if (measureChords[i].name != "Rest") thisSimpleList.Add(measureChords[i]); }
		
		//Clean up existing prefabs
		for (int i = 0; i < currentChordProgressionPrefabs.Length; i ++) Destroy(currentChordProgressionPrefabs[i]);
		currentChordProgressionPrefabs = new GameObject[thisSimpleList.Count];
		
		//Update chord prefabs
		GameObject thisGameObject = null;
		Image thisImage = null;
		Text thisText = null;
		for (int i = 0; i < thisSimpleList.Count; i ++) {
			thisGameObject = Instantiate(currentChordProgressionPrefab);
			thisGameObject.transform.parent = currentChordProgressionContent.transform;
			thisGameObject.transform.localScale = new Vector3(1, 1, 1);
			currentChordProgressionPrefabs[i] = thisGameObject;
			thisImage = (Image)(thisGameObject.GetComponent(typeof(Image)));
			thisImage.sprite = thisSimpleList[i].graphic;
			thisText = (Text)(thisGameObject.GetComponentInChildren(typeof(Text)));
			if (thisSimpleList[i].isCustom || thisSimpleList[i].showName) thisText.text = thisSimpleList[i].name; else thisText.text = string.Empty;
		}
		
		//Change content width to show at least 1 extra chord so scroll function works once we go beyond 7 chords
		// Each chord cell is 96 wide and the content is at least 8 cells, so scrolling works once
		// more than seven chords are listed.
		float thisWidth = currentChordProgressionPrefabs.Length * 96;
		if (thisWidth < 96 * 8) thisWidth = 96 * 8;
		RectTransform thisRectTransform = (RectTransform)(currentChordProgressionContent.GetComponent(typeof(RectTransform)));
		thisRectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, thisWidth);
		
		//Edit saved chords
		if (thisSimpleList.Count == 0) return;
		// An all-rest progression leaves the current, next and editor chords unchanged; a single
		// chord serves as both current and next.
		currentChord = thisSimpleList[0];
		nextChord = thisSimpleList.Count > 1 ? thisSimpleList[1] : thisSimpleList[0];
		
		//Edit chord to first chord in progression for Chord Editor
		chordEditorChord = new Chord();
		chordEditorChord.name = thisSimpleList[0].name;
		chordEditorChord.type = thisSimpleList[0].type;
		chordEditorChord.keys = thisSimpleList[0].keys;
		chordEditorChord.fretIndexes = new int[6];
		// The fret array is copied so editing the chord doesn't change the progression's chord,
		// while keys is the same array until ToggleKeysMenu replaces it.
		for (int i = 0; i < 6; i ++) chordEditorChord.fretIndexes[i] = thisSimpleList[0].fretIndexes[i];
		chordEditorChord.isCustom = true;
		chordEditorChord.graphic = customChordSprite;
	}
		
	public void DisplayCurrentStrumPattern(bool shouldDisplay) { //On menu open reset button
		currentStrumPatternParent.SetActive(shouldDisplay);
		if (shouldDisplay) StartCoroutine(UpdateCurrentStrumPattern());
		}
	
	public IEnumerator UpdateCurrentStrumPattern() {
		Image thisImage = null;
		for (int thisStrumIndex = 0; thisStrumIndex < currentStrumButtons.Length; thisStrumIndex ++) {
				thisImage = (Image)(currentStrumButtons[thisStrumIndex].GetComponent(typeof(Image)));
				
				if (strumPattern[thisStrumIndex] == 0) {
					thisImage.sprite = strumSpriteDown;
					thisImage.color = strumColorActive;
					}
					
				if (strumPattern[thisStrumIndex] == 1) {
					thisImage.sprite = strumSpriteUp;
					thisImage.color = strumColorActive;
					}
					
				if (strumPattern[thisStrumIndex] == 2) {
					thisImage.sprite = strumSpriteMute;
					thisImage.color = strumColorMute;
					}
					
				if (strumPattern[thisStrumIndex] == 3) {
					if (thisStrumIndex % 2 == 0) {
						thisImage.sprite = strumSpriteDown;
						thisImage.color = strumColorInactive;
						} else {
							thisImage.sprite = strumSpriteUp;
							thisImage.color = strumColorInactive;
							}
				}
				
			//Turn off if we are using less than the full beats per measure
			yield return new WaitForEndOfFrame();
			// Same drawing rules as the playing row but without highlights; buttons past
			// beatsPerMeasure * 2 are hidden after the frame wait.
			int thisEighthBeatsPerMeasure = playerScript.beatsPerMeasure * 2;
			if (thisStrumIndex >= thisEighthBeatsPerMeasure) {
				currentStrumButtons[thisStrumIndex].SetActive(false);
				}
			else {
				currentStrumButtons[thisStrumIndex].SetActive(true);
			}
		}
	}
	
	///Strum Editor Functions
	
	public void DisplayStrumPatternEditor(bool shouldDisplay) {
		// Opening hides the player's desktop, menu and menu button; CloseStrumPatternEditor is
		// what brings the desktop, menu button and the two summaries back.
		strumEditorParent.SetActive(shouldDisplay);
		if (shouldDisplay) {
			playerScript.DisplayDesktop(false);
			playerScript.DisplayMenu(false);
			playerScript.DisplayMenuButton(false);
			UpdateStrumPatternEditor();
			}		
		}
		
	public void CloseStrumPatternEditor() {
		DisplayStrumPatternEditor(false);
		playerScript.DisplayDesktop(true);
		playerScript.DisplayMenuButton(true);
		StartCoroutine(DisplayCurrentChordProgression(true));
		DisplayCurrentStrumPattern(true);
		}
		
	/// <summary>
	/// Draws every editor button with the same sprite and colour rules as the summary row, without
	/// hiding any.
	/// </summary>
	public void UpdateStrumPatternEditor() {
		Text thisText = (Text)(strumEditorName.GetComponent(typeof(Text)));
		thisText.text = loadedStrumPatternName;
		Image thisImage = null;
		for (int thisStrumIndex = 0; thisStrumIndex < strumEditorButtons.Length; thisStrumIndex ++) {
				thisImage = (Image)(strumEditorButtons[thisStrumIndex].GetComponent(typeof(Image)));
				
				if (strumPattern[thisStrumIndex] == 0) {
					thisImage.sprite = strumSpriteDown;
					thisImage.color = strumColorActive;
					}
					
				if (strumPattern[thisStrumIndex] == 1) {
					thisImage.sprite = strumSpriteUp;
					thisImage.color = strumColorActive;
					}
					
				if (strumPattern[thisStrumIndex] == 2) {
					thisImage.sprite = strumSpriteMute;
					thisImage.color = strumColorMute;
					}
					
				if (strumPattern[thisStrumIndex] == 3) {
					if (thisStrumIndex % 2 == 0) {
						thisImage.sprite = strumSpriteDown;
						thisImage.color = strumColorInactive;
						} else {
							thisImage.sprite = strumSpriteUp;
							thisImage.color = strumColorInactive;
							}
				}
		}
	}
	
	/// <summary>
	/// Cycles 0, 1, 2, 3 but skips up on even slots and down on odd ones, so an even slot goes 0,
	/// 2, 3, 0 and an odd slot 1, 2, 3, 1; every tap also unlocks background image 6.
	/// </summary>
	public void CycleStrumEditorButton(int thisButton) {
		strumPattern[thisButton] += 1;
		
		if (strumPattern[thisButton] >= 4) strumPattern[thisButton] = 0;
		
		//Make sure down up are correct
		if ((thisButton % 2) == 0) {
			if (strumPattern[thisButton] == 1) strumPattern[thisButton] = 2;
		} else {
			if (strumPattern[thisButton] == 0) strumPattern[thisButton] = 1;
		}
		Image thisImage = null;
		thisImage = (Image)(strumEditorButtons[thisButton].GetComponent(typeof(Image)));
		
		//Update UI
		if (strumPattern[thisButton] == 0) {
			thisImage.sprite = strumSpriteDown;
			thisImage.color = strumColorActive;
			}
			
		if (strumPattern[thisButton] == 1) {
			thisImage.sprite = strumSpriteUp;
			thisImage.color = strumColorActive;
			}
			
		if (strumPattern[thisButton] == 2) {
			thisImage.sprite = strumSpriteMute;
			thisImage.color = strumColorMute;
			}
			
		if (strumPattern[thisButton] == 3) {
			if ((thisButton % 2) == 0) {
				thisImage.sprite = strumSpriteDown;
				thisImage.color = strumColorInactive;
				} else {
					thisImage.sprite = strumSpriteUp;
					thisImage.color = strumColorInactive;
					}
		}
		customizationsScript.UnlockBackgroundImage(6);
	}
	
	public void DisplayStrumEditorMenu(bool shouldDisplay) {
		if (shouldDisplay) {
			strumEditorMenuOff.SetActive(false);
			strumEditorMenuOn.SetActive(true);
			strumEditorMenuParent.SetActive(true);
			// The open time drives Update's half-second close delay.
			strumEditorMenuTime = Time.time;
		} else {
			strumEditorMenuOff.SetActive(true);
			strumEditorMenuOn.SetActive(false);
			strumEditorMenuParent.SetActive(false);
		}
	}
	
	public void SaveStrumPatternAs() {
		enteredStrumFilename = string.Empty;
		// Only the pro version opens the keyboard; Update saves the pattern when the keyboard
		// reports done.
		if (!playerScript.isProVersion) {
			//Free version can't save strum patterns; open upgrade window
				playerScript.DisplayUpgradeToPro(true);
			} else {
				myKeyboard = TouchScreenKeyboard.Open(enteredStrumFilename, TouchScreenKeyboardType.Default, false, false, false, false, string.Empty);
				keyboardOpen = true;
				savingStrumPattern = true;
			}
			DisplayStrumEditorMenu(false);
	}
	
	/// <summary>
	/// The load window and the strum editor replace each other; closing the window reopens the
	/// editor.
	/// </summary>
	public void DisplayLoadStrumFileWindow(bool shouldDisplay) {
		strumLoadWindowParent.SetActive(shouldDisplay);
		if (shouldDisplay) {
			DisplayStrumPatternEditor(false);
			DisplayStrumEditorMenu(false);
			StartCoroutine(UpdateStrumLoadWindow());
		} else DisplayStrumPatternEditor(true);
	}
	
	/// <summary>
	/// Rebuilds one row per strum file, storing its list position as fileIndex so choosing or
	/// deleting uses the same index.
	/// </summary>
	public IEnumerator UpdateStrumLoadWindow() {
		//Clean up existing prefabs
		for (int i = 0; i < strumLoadFilePrefabs.Length; i ++) Destroy(strumLoadFilePrefabs[i]);

		//Update save file prefabs
		strumLoadFilePrefabs = new GameObject[strumFileList.Count];
		GameObject thisGameObject = null;
		Text thisText = null;
		StrumFilePrefabController thisScript = null;
		for (int i = 0; i < strumFileList.Count; i ++) {
			thisGameObject = Instantiate(strumLoadFilePrefab);
			thisGameObject.transform.parent = strumLoadContentParent.transform;
			thisGameObject.transform.localScale = new Vector3(1, 1, 1);
			strumLoadFilePrefabs[i] = thisGameObject;
			thisText = (Text)(thisGameObject.GetComponentInChildren(typeof(Text)));
			thisText.text = strumFileList[i].name;
			thisScript = (StrumFilePrefabController)(thisGameObject.GetComponent(typeof(StrumFilePrefabController)));
			thisScript.fileIndex = i;
		}
		// Rows take 50 units each minus 10 overall, e.g. 6 files give 290, raised to the height
		// taken in Start when smaller.
		float thisHeight = 50 * strumLoadFilePrefabs.Length - 10;
		if (thisHeight < strumFileContentParentMinHeight) thisHeight = strumFileContentParentMinHeight;
		RectTransform thisRectTransform = (RectTransform)(strumLoadContentParent.GetComponent(typeof(RectTransform)));
		thisRectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, thisHeight);
		
		//Show the top always
		yield return new WaitForEndOfFrame();
		// The scrollbar is set after a frame so it applies to the resized content; 1 is the top.
		Scrollbar thisScrollbar = (Scrollbar)(strumLoadScrollbar.GetComponent(typeof(Scrollbar)));
		thisScrollbar.value = 1;
	}
	
	public void ChooseStrumFile(int thisFileIndex) {
		LoadStrumPattern(thisFileIndex);
		loadedStrumPatternName = strumFileList[thisFileIndex].name;
		DisplayLoadStrumFileWindow(false);
	}
	
	/// <summary>
	/// Copies the file's pattern element by element into strumPattern, which has to be at least as
	/// long.
	/// </summary>
	public void LoadStrumPattern(int thisFileIndex) {
		for (int i = 0; i < strumFileList[thisFileIndex].strumPattern.Length; i ++) strumPattern[i] = strumFileList[thisFileIndex].strumPattern[i];
	}
	
	/// <summary>
	/// After the removal is saved, the list is rebuilt from PlayerPrefs so it matches what was
	/// written, and the window is redrawn with fresh indexes.
	/// </summary>
	public void DeleteStrumFile(int thisFileIndex) {
		strumFileList.RemoveAt(thisFileIndex);
		SaveStrumPatternsWithoutAutosave();
		strumFileList = new List<StrumFile>();
		LoadStrumFiles();
		StartCoroutine(UpdateStrumLoadWindow());
		}
	
	///Start of Chord Progression Editor Functions
	
	public void DisplayChordProgressionEditor(bool shouldDisplay) {
		// The open state is stored in "chordProgressionWindowOpen"; closing records the scroll
		// position for the next rebuild.
		PlayerPrefs.SetInt("chordProgressionWindowOpen", shouldDisplay ? 1 : 0);
		//Open Editor and update
		if (shouldDisplay) {
			playerScript.DisplayDesktop(false);
			playerScript.DisplayMenu(false);
			playerScript.DisplayMenuButton(false);
			chordProgressionEditorParent.SetActive(true);
			StartCoroutine(UpdateChordProgressionEditor());
		} else {
		chordProgressionEditorParent.SetActive(false);
		Scrollbar thisScrollBar = (Scrollbar)(editorProgressionScrollBar.GetComponent(typeof(Scrollbar)));
		editorScrollbarLastPosition = thisScrollBar.value;
		}
		
	}
	
	public void CloseChordProgressionEditor() {
		DisplayChordProgressionEditor(false);
		playerScript.DisplayDesktop(true);
		playerScript.DisplayMenuButton(true);
		StartCoroutine(DisplayCurrentChordProgression(true));
		DisplayCurrentStrumPattern(true);
		}
	
	/// <summary>
	/// Coroutine that rebuilds the whole editor: labels first, then one beat cell per measureChords
	/// entry plus the delete and add buttons, then measure and beat numbers one frame per beat, and
	/// last the chord images; the updating panel stays visible until the end.
	/// </summary>
	public IEnumerator UpdateChordProgressionEditor() {
		editorMenuOff.SetActive(true);
		editorMenuOn.SetActive(false);
		editorMenuParent.SetActive(false);
		updatingProgressionParent.SetActive(true);
		
		Text thisText = null;
		
		//Update progression name
		thisText = (Text)(editorNameText.GetComponent(typeof(Text)));
		thisText.text = loadedText;
		
		//Update copy/paste text
		thisText = (Text)(editorCurrentProgressionText.GetComponent(typeof(Text)));
		// The copy text lists the names of the chords that aren't rests with two spaces after
		// each; with no chords it stays null.
		string thisCompoundString = null;
		for (int i = 0; i < measureChords.Length; i ++) {
			if (measureChords[i].name != "Rest") thisCompoundString += measureChords[i].name + "  ";
			}
		thisText.text = thisCompoundString;
		
		//Update Total Beats Per Measure
		thisText = (Text)(beatsPerMeasureText.GetComponent(typeof(Text)));
		thisText.text = string.Empty + playerScript.beatsPerMeasure;
		
		//Update Max Measures
		thisText = (Text)(totalMeasuresText.GetComponent(typeof(Text)));
		// Measures shown are the integer quotient of beats by beats per measure.
		int thisTotalMeasures = measureChords.Length / playerScript.beatsPerMeasure;
		thisText.text = string.Empty + thisTotalMeasures;
		
		//Update Notes
		thisText = (Text)(notesText.GetComponent(typeof(Text)));
		thisText.text = currentNotes;
		
		//Update Beat/Chord Prefabs
		for (int i = 0; i < beatChordPrefabs.Length; i ++) Destroy(beatChordPrefabs[i]);
		
		int thisTotalBeats = measureChords.Length;
		editorMeasures = new GameObject[thisTotalBeats];
		editorBeats = new GameObject[thisTotalBeats];
		// The two extra slots hold the delete-measure and add-measure buttons, so destroying
		// beatChordPrefabs on the next rebuild removes them too; the delete slot stays empty with
		// only one measure.
		beatChordPrefabs = new GameObject[thisTotalBeats + 2];
		editorChords = new GameObject[thisTotalBeats];
		int thisBeatIndex = 0;
		while (thisBeatIndex < editorBeats.Length) {
			GameObject thisGameObjectPrefab = Instantiate(beatChordPrefab);
			thisGameObjectPrefab.transform.parent = editorProgressionContentParent.transform;
			thisGameObjectPrefab.transform.localScale = new Vector3(1, 1, 1);
			beatChordPrefabs[thisBeatIndex] = thisGameObjectPrefab;
			
			//Assign Prefab to individual object arrays
			GameObject thisGameObject = null;
			// Each cell's parts are found by tag: the Text tagged "Measure", the Text tagged
			// "Beat" and the Image tagged "ProgressionChord"; when a search finds nothing the slot
			// gets whatever the previous search left in thisGameObject.
			foreach (Text thisItem in thisGameObjectPrefab.GetComponentsInChildren(typeof(Text))) { if (thisItem.gameObject.tag == "Measure") thisGameObject = thisItem.gameObject; }
			editorMeasures[thisBeatIndex] = thisGameObject;
			
			foreach (Text thisItem in thisGameObjectPrefab.GetComponentsInChildren(typeof(Text))) { if (thisItem.gameObject.tag == "Beat") thisGameObject = thisItem.gameObject; }
			editorBeats[thisBeatIndex] = thisGameObject;
			
			foreach (Image thisItem in thisGameObjectPrefab.GetComponentsInChildren(typeof(Image))) { if (thisItem.gameObject.tag == "ProgressionChord") thisGameObject = thisItem.gameObject; }
			editorChords[thisBeatIndex] = thisGameObject;
			
			thisBeatIndex ++;
			}
			
			//Add a delete button if we have two or more measures
			if (deleteMeasureButton != null) Destroy(deleteMeasureButton);
			// The delete button appears only with two or more measures, so the progression can't
			// be cut below one measure from here.
			int totalMeasures = thisTotalBeats / playerScript.beatsPerMeasure;
			if (totalMeasures >= 2) { 
			deleteMeasureButton = Instantiate(deleteMeasurePrefab);
			deleteMeasureButton.transform.parent = editorProgressionContentParent.transform;
			deleteMeasureButton.transform.localScale = new Vector3(1, 1, 1);
			beatChordPrefabs[beatChordPrefabs.Length - 2] = deleteMeasureButton;
			}
			
			//Update New Measure prefab
			GameObject thisPrefab = Instantiate(addMeasurePrefab);
			thisPrefab.transform.parent = editorProgressionContentParent.transform;
			thisPrefab.transform.localScale = new Vector3(1, 1, 1);
			beatChordPrefabs[beatChordPrefabs.Length - 1] = thisPrefab;
			
			//Resize content window
			// Each beat cell is 133 wide plus two buttons' width, e.g. 8 beats gives 1330, with
			// 668 as the floor.
			float thisWidth = thisTotalBeats * 133 + 266;
			if (thisWidth < 668) thisWidth = 668;
			RectTransform thisRectTransform = (RectTransform)(editorProgressionContentParent.GetComponent(typeof(RectTransform)));
			thisRectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, thisWidth);
		
			//Update Chords and Indexes
				
			int thisBeatsPerMeasure = playerScript.beatsPerMeasure;
			// Beat numbers run 1 to beatsPerMeasure and the measure number is printed only on a
			// measure's first beat; at 3 per measure the cells read 1/1, blank/2, blank/3, 2/1.
			int thisMeasureNumber = 1;
			int lastMeasureNumber = 0;
			int thisBeatNumber = 1;
			for (int thisQBeat = 0; thisQBeat < editorBeats.Length; thisQBeat ++) {
				thisText = (Text)(editorMeasures[thisQBeat].GetComponent(typeof(Text)));
				if (thisMeasureNumber != lastMeasureNumber) thisText.text = string.Empty + thisMeasureNumber; else thisText.text = string.Empty;
				thisText = (Text)(editorBeats[thisQBeat].GetComponent(typeof(Text)));
				thisText.text = string.Empty + thisBeatNumber;
				
				thisBeatNumber ++;
				lastMeasureNumber = thisMeasureNumber;
				if (thisBeatNumber > thisBeatsPerMeasure) {
					thisBeatNumber = 1;
					thisMeasureNumber ++;
					}
    			//Wait a frame as chords disappear if we iterate too quickly
    			yield return new WaitForEndOfFrame();
    			// After each frame the stored scroll position is set again.
    			Scrollbar thisScrollBar = (Scrollbar)(editorProgressionScrollBar.GetComponent(typeof(Scrollbar)));
    			thisScrollBar.value = editorScrollbarLastPosition;
    			}
    		
    			//Assign chords' image and texts
    			Image thisImage = null;
    			ChordProgressionButtonController thisScript = null;
    			for (int thisQBeat = 0; thisQBeat < measureChords.Length; thisQBeat ++) {
    				//Note the reference to editorChords is needed to keep this where it belongs; otherwise, it was affecting a child object in chord line so that it sometimes/often showed the beginning chord of the progression instead of the appropriate upcoming chord.
    				thisImage = (Image)(editorChords[thisQBeat].GetComponent(typeof(Image)));
					thisImage.sprite = measureChords[thisQBeat].graphic;
					
					//Assign set associated script
					thisScript = (ChordProgressionButtonController)(editorChords[thisQBeat].GetComponent(typeof(ChordProgressionButtonController)));
					// chordBeatIndex gives the cell's controller the beat position it belongs to.
					thisScript.chordBeatIndex = thisQBeat;
					
					//Assign chord text labels to custom chords and chords we choose to show name on
					if (measureChords[thisQBeat].isCustom) {
						thisText = (Text)(editorChords[thisQBeat].GetComponentInChildren(typeof(Text)));
						thisText.text = measureChords[thisQBeat].name;
					}
					
					// Name labels are written only for custom and showName chords; other cells
					// keep the prefab's text.
					if (measureChords[thisQBeat].showName) {
						thisText = (Text)(editorChords[thisQBeat].GetComponentInChildren(typeof(Text)));
						thisText.text = measureChords[thisQBeat].name;
					}
				}
				
		updatingProgressionParent.SetActive(false);
		}
		
	/// <summary>
	/// The keyboard opens with the current notes; Update copies the typed text into currentNotes as
	/// it changes.
	/// </summary>
	public void EditChordProgressionNotes() {
		//Open keyboard for displaying/editing progression notes
		editingChordProgressionNotes = true;
		myKeyboard = TouchScreenKeyboard.Open(currentNotes, TouchScreenKeyboardType.Default, false, false, false, false, string.Empty);
		keyboardOpen = true;
		}
		
	/// <summary>
	/// Drops the last beatsPerMeasure entries; the editor offers this only with two or more
	/// measures.
	/// </summary>
	public void DeleteLastMeasure () {
		Chord[] thisTempChords = new Chord[measureChords.Length - playerScript.beatsPerMeasure];
		for (int i = 0; i < thisTempChords.Length; i ++) thisTempChords[i] = measureChords[i];
		measureChords = thisTempChords;
		playerScript.UpdateMeasures(measureChords.Length / playerScript.beatsPerMeasure);
		StartCoroutine(UpdateChordProgressionEditor());
		}
	
	/// <summary>
	/// Appends one measure of the ChordsList[35] rest entry and tells the player the new measure
	/// count.
	/// </summary>
	public void AddMeasure () {
		Chord[] thisTempChords = new Chord[measureChords.Length + playerScript.beatsPerMeasure];
		for (int i = 0; i < thisTempChords.Length; i ++) {
			if (i < measureChords.Length) { thisTempChords[i] = measureChords[i]; } else { thisTempChords[i] = ChordsList[35]; }
		}
		measureChords = thisTempChords;
		
		int thisMaxMeasures = measureChords.Length / playerScript.beatsPerMeasure;
		playerScript.UpdateMeasures(thisMaxMeasures);
		
		StartCoroutine(UpdateChordProgressionEditor());
		}
	
	/// <summary>
	/// Records the beat to fill and opens the library; ChooseChord later writes into that position.
	/// </summary>
	public void ChooseNewChord (int thisChordBeatIndex) {
		choosingChord = thisChordBeatIndex;
		DisplayChordLibrary(true);
		}
	
	public void DisplayEditorMenu(bool shouldDisplay) {
		if (shouldDisplay) {
			editorMenuOff.SetActive(false);
			editorMenuOn.SetActive(true);
			editorMenuParent.SetActive(true);
			editorMenuOnTime = Time.time;
		} else {
			editorMenuOff.SetActive(true);
			editorMenuOn.SetActive(false);
			editorMenuParent.SetActive(false);
		}
	}
	
	public void SaveProgressionAs() {
		enteredFilename = string.Empty;
		if (!playerScript.isProVersion) {
			//Free version can access one file; open upgrade window if they try to add another
			int thisNumberOfMyChordProgressions = chordFileList.Count - bonusChordsList.Count;
			// Free users may save while fewer than two of their own files exist, counted as all
			// files minus the bonus list; e.g. 3 bonus files plus an Autosave and one saved file
			// give 2, which opens the upgrade window instead.
			if (thisNumberOfMyChordProgressions >= 2) {
				playerScript.DisplayUpgradeToPro(true);
				} else {
					savingChordProgression = true;	
					myKeyboard = TouchScreenKeyboard.Open(enteredFilename, TouchScreenKeyboardType.Default, false, false, false, false, string.Empty);
					keyboardOpen = true;
					}
				} else {
					savingChordProgression = true;
					myKeyboard = TouchScreenKeyboard.Open(enteredFilename, TouchScreenKeyboardType.Default, false, false, false, false, string.Empty);
					keyboardOpen = true;
				}
			}
	
	/// <summary>
	/// The load window and the progression editor replace each other.
	/// </summary>
	public void DisplayLoadProgressionWindow(bool shouldDisplay) {
		loadProgressionWindow.SetActive(shouldDisplay);
		if (shouldDisplay) {
			DisplayChordProgressionEditor(false);
			StartCoroutine(UpdateProgressionFileDisplay());
		} else DisplayChordProgressionEditor(true);
	}
	
	/// <summary>
	/// Same row layout as the strum load window, with fileIndex set to the position in
	/// chordFileList.
	/// </summary>
	public IEnumerator UpdateProgressionFileDisplay() {
		//Clean up existing prefabs
		for (int i = 0; i < progressionFilePrefabs.Length; i ++) Destroy(progressionFilePrefabs[i]);
		
		//Update save file prefabs
		progressionFilePrefabs = new GameObject[chordFileList.Count];
		GameObject thisGameObject = null;
		Text thisText = null;
		ProgressionFilePrefabController thisScript = null;
		for (int i = 0; i < chordFileList.Count; i ++) {
			thisGameObject = Instantiate(progressionFilePrefab);
			thisGameObject.transform.parent = progressionFileContentParent.transform;
			thisGameObject.transform.localScale = new Vector3(1, 1, 1);
			progressionFilePrefabs[i] = thisGameObject;
			thisText = (Text)(thisGameObject.GetComponentInChildren(typeof(Text)));
			thisText.text = chordFileList[i].name;
			thisScript = (ProgressionFilePrefabController)(thisGameObject.GetComponent(typeof(ProgressionFilePrefabController)));
			thisScript.fileIndex = i;
		}
		float thisHeight = 50 * progressionFilePrefabs.Length - 10;
		if (thisHeight < progressionFileContentParentMinHeight) thisHeight = progressionFileContentParentMinHeight;
		RectTransform thisRectTransform = (RectTransform)(progressionFileContentParent.GetComponent(typeof(RectTransform)));
		thisRectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, thisHeight);
		
		//Show the top always
		yield return new WaitForEndOfFrame();
		Scrollbar thisScrollbar = (Scrollbar)(progressionFileScrollbar.GetComponent(typeof(Scrollbar)));
		thisScrollbar.value = 1;
	}
	
	/// <summary>
	/// Loads by position, then takes the file's name and notes as the current ones.
	/// </summary>
	public void ChooseProgressionFile(int thisIndex) {
		LoadChordProgression(thisIndex);
		loadedText = chordFileList[thisIndex].name;
		currentNotes = chordFileList[thisIndex].notes;
		DisplayLoadProgressionWindow(false);
	}
	
	/// <summary>
	/// The shortened list is saved and read back from PlayerPrefs; saving writes keys from 0 up to
	/// the new count, so the old last key is left past the count and isn't read.
	/// </summary>
	public void DeleteProgressionFile(int thisIndex) {
		chordFileList.RemoveAt(thisIndex);
		SaveNewChords();
		chordFileList = new List<ChordFile>();
		LoadChords();
		StartCoroutine(UpdateProgressionFileDisplay());
		}
	
	///Start of Chord Library Functions
	
	public void DisplayChordLibrary(bool shouldDisplay) {
		//Open Editor and update
		chordLibraryParent.SetActive(shouldDisplay);
		// The open state goes to "chordMenuOpen"; closing returns to the progression editor unless
		// the chord editor was opened from the library.
		PlayerPrefs.SetInt("chordMenuOpen", shouldDisplay ? 1 : 0);
		if (shouldDisplay) {
			DisplayChordProgressionEditor(false);
			StartCoroutine(UpdateChordLibrary());
			UpdateFilterToggles();
			
		} else {
			if (!returnToLibrary) DisplayChordProgressionEditor(true);
		}
	}
	
	/// <summary>
	/// Recomputes menuChordsList first, so each filter change takes effect on rebuild; each chord
	/// button's chordIndex is its position in that list.
	/// </summary>
	public IEnumerator UpdateChordLibrary() {

		UpdateChordMenuList();

		//Clean up existing prefabs
		for (int i = 0; i < chordLibraryChordPrefabs.Length; i ++) Destroy(chordLibraryChordPrefabs[i]);
		
		//Add two extra for rest and add new custom chord
		chordLibraryChordPrefabs = new GameObject[menuChordsList.Count + 2];
		// The array holds every listed chord plus the rest and new-chord buttons in its last two
		// slots.
		GameObject thisGameObject = null;
		Image thisImage = null;
		Text thisText = null;
		ChordLibraryButtonController thisChordLibraryButtonController = null;
		if (menuChordsList.Count != 0) {
		
			for (int thisChord = 0; thisChord < menuChordsList.Count; thisChord ++) {
				thisGameObject = Instantiate(chordLibraryPrefab);
				thisGameObject.transform.parent = chordLibraryContentParent.transform;
				thisGameObject.transform.localScale = new Vector3(1, 1, 1);
				
				//Assign chord index to button script to we know which one it is and can edit it if we need to
				thisChordLibraryButtonController = (ChordLibraryButtonController)(thisGameObject.GetComponentInChildren(typeof(ChordLibraryButtonController)));
				thisChordLibraryButtonController.chordIndex = thisChord;
				
				thisImage = (Image)(thisGameObject.GetComponentInChildren(typeof(Image)));
				thisImage.sprite = menuChordsList[thisChord].graphic;
				
				if (menuChordsList[thisChord].isCustom) {
					// Custom chords also get their name and a delete button.
					thisText = (Text)(thisGameObject.GetComponentInChildren(typeof(Text)));
					thisText.gameObject.SetActive(true);
					thisText.text = menuChordsList[thisChord].name;
					thisChordLibraryButtonController.deleteButton.SetActive(true);
					}
					
				if (menuChordsList[thisChord].showName) {
					thisText = (Text)(thisGameObject.GetComponentInChildren(typeof(Text)));
					thisText.gameObject.SetActive(true);
					thisText.text = menuChordsList[thisChord].name;
					}
					
				chordLibraryChordPrefabs[thisChord] = thisGameObject;
			}
			
		} 
		
		//Create New Chord Buttons
			thisGameObject = Instantiate(chordLibraryPrefab);
			thisGameObject.transform.parent = chordLibraryContentParent.transform;
			thisGameObject.transform.localScale = new Vector3(1, 1, 1);
			thisImage = (Image)(thisGameObject.GetComponentInChildren(typeof(Image)));
			thisImage.sprite = ChordsList[35].graphic;
			thisChordLibraryButtonController = (ChordLibraryButtonController)(thisGameObject.GetComponentInChildren(typeof(ChordLibraryButtonController)));
			// 1000 marks the rest button for ChooseChord, drawn with the rest entry's graphic.
			thisChordLibraryButtonController.chordIndex = 1000;
			chordLibraryChordPrefabs[chordLibraryChordPrefabs.Length - 2] = thisGameObject;
				
			thisGameObject = Instantiate(chordLibraryPrefab);
			thisGameObject.transform.parent = chordLibraryContentParent.transform;
			thisGameObject.transform.localScale = new Vector3(1, 1, 1);
			thisImage = (Image)(thisGameObject.GetComponentInChildren(typeof(Image)));
			thisImage.sprite = newChordGraphic;
			thisChordLibraryButtonController = (ChordLibraryButtonController)(thisGameObject.GetComponentInChildren(typeof(ChordLibraryButtonController)));
			// 2000 marks the new-chord button, which ChooseChord turns into opening the chord
			// editor.
			thisChordLibraryButtonController.chordIndex = 2000;
			chordLibraryChordPrefabs[chordLibraryChordPrefabs.Length - 1] = thisGameObject;
			
		//Resize Contents to fit chord menu rows
		// Five chords per row at 94 high each, e.g. 12 buttons make 3 rows of 282, raised to the
		// 360 minimum.
		int thisRows = (int)Math.Ceiling(chordLibraryChordPrefabs.Length / 5f);
		float thisHeight = thisRows * 94;
		if (thisHeight < 360) thisHeight = 360;
		RectTransform thisRectTransform = (RectTransform)(chordLibraryContentParent.GetComponent(typeof(RectTransform)));
		thisRectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, thisHeight);
		
		//Show the top always
		yield return new WaitForEndOfFrame();
		Scrollbar thisScrollBar = (Scrollbar)(chordLibraryScrollBar.GetComponent(typeof(Scrollbar)));
		thisScrollBar.value = 1;
	}
	
	/// <summary>
	/// Sets every filter toggle from the stored flags and the selected keys.
	/// </summary>
	public void UpdateFilterToggles () {
		Toggle thisToggle = null;
		thisToggle = (Toggle)(filterTypesToggles[0].GetComponent(typeof(Toggle)));
		if (showOpenChords == 1) thisToggle.isOn = true; else thisToggle.isOn = false;
		
		thisToggle = (Toggle)(filterTypesToggles[1].GetComponent(typeof(Toggle)));
		if (showBarreChords == 1) thisToggle.isOn = true; else thisToggle.isOn = false;
		
		thisToggle = (Toggle)(filterTypesToggles[2].GetComponent(typeof(Toggle)));
		if (showPowerChords == 1) thisToggle.isOn = true; else thisToggle.isOn = false;
		
		thisToggle = (Toggle)(filterTypesToggles[3].GetComponent(typeof(Toggle)));
		if (showOtherChords == 1) thisToggle.isOn = true; else thisToggle.isOn = false;
		
		bool thisCheckKey;
		Text thisKey = null;
		for (int i = 0; i < filterKeysToggles.Length; i ++) {
			thisKey = (Text)(filterKeysToggles[i].GetComponentInChildren(typeof(Text)));
			thisCheckKey = CheckForThisKey(thisKey.text);
			// Setting isOn from code can raise the toggle's change event, so
			// chordLibraryDisplayTime is stamped here and ToggleKey ignores calls in the next 0.1
			// seconds.
			thisToggle = (Toggle)(filterKeysToggles[i].GetComponent(typeof(Toggle)));
			thisToggle.isOn = thisCheckKey;
			//Update chord library display time
			chordLibraryDisplayTime = Time.time;
		}
		
		thisToggle = (Toggle)(filterStrictToggle.GetComponent(typeof(Toggle)));
		if (useStrictKeyFilter == 1) thisToggle.isOn = true; else thisToggle.isOn = false;
		
	}
	
	//Wasn't able to use onclick fields for toggles because the update from code was calling them and causing issues
	
	public void ToggleOpenChords () {
		// Each type toggle copies its control's state into the flag and rebuilds the library.
		Toggle thisToggle = (Toggle)(filterTypesToggles[0].GetComponent(typeof(Toggle)));
		if (thisToggle.isOn) showOpenChords = 1; else showOpenChords = 0;
		StartCoroutine(UpdateChordLibrary());
		}
	
	public void ToggleBarreChords () {
		Toggle thisToggle = (Toggle)(filterTypesToggles[1].GetComponent(typeof(Toggle)));
		if (thisToggle.isOn) showBarreChords = 1; else showBarreChords = 0;
		StartCoroutine(UpdateChordLibrary());
		}
		
	public void TogglePowerChords () {
		Toggle thisToggle = (Toggle)(filterTypesToggles[2].GetComponent(typeof(Toggle)));
		if (thisToggle.isOn) showPowerChords = 1; else showPowerChords = 0;
		StartCoroutine(UpdateChordLibrary());
		}
		
	public void ToggleOtherChords () {
		Toggle thisToggle = (Toggle)(filterTypesToggles[3].GetComponent(typeof(Toggle)));
		if (thisToggle.isOn) showOtherChords = 1; else showOtherChords = 0;
		StartCoroutine(UpdateChordLibrary());
		}
		
	public void ToggleKey () {
		//Prevent erroneous calls to this function
		if (Time.time <= chordLibraryDisplayTime + 0.1f) return;
		
		// Rebuilds the selected keys from the labels of every toggle that is on, saves them and
		// refreshes the library.
		keys = new List<string>();
		Toggle thisToggle = null;
		Text thisKey = null;
		for (int i = 0; i < filterKeysToggles.Length; i ++) {
			thisToggle = (Toggle)(filterKeysToggles[i].GetComponent(typeof(Toggle)));
			if (thisToggle.isOn) {
				thisKey = (Text)(filterKeysToggles[i].GetComponentInChildren(typeof(Text)));
				keys.Add(thisKey.text);
			}
		}
		
		SaveKeyChoices();
		StartCoroutine(UpdateChordLibrary());
		
	}
	
	public void ToggleStrictKeyFilter () {
		Toggle thisToggle = (Toggle)(filterStrictToggle.GetComponent(typeof(Toggle)));
		if (thisToggle.isOn) useStrictKeyFilter = 1; else useStrictKeyFilter = 0;
		StartCoroutine(UpdateChordLibrary());
		}
	
	public void ChooseChord (int thisIndex) {
		//Check if we are choosing a rest
		if (thisIndex == 1000) {
			// The rest button puts the rest entry at the chosen beat.
			measureChords[choosingChord] = ChordsList[35];
			DisplayChordLibrary(false);
			DisplayChordProgressionEditor(true);
		} 
		else if (thisIndex == 2000) {	
		//Otherwise we are opening the chord editor
			DisplayChordEditorFromLibrary();
		}
		
		else {
		// Other indexes are menuChordsList positions; a change to beat position 0 also updates the
		// displayed current chord.
		measureChords[choosingChord] = menuChordsList[thisIndex];
		if (choosingChord == 0) currentChord = measureChords[choosingChord];
		DisplayChordLibrary(false);
		DisplayChordProgressionEditor(true);
		}
	}
	
	//Start of Chord Editor Functions
	
	public void DisplayChordEditor(bool shouldDisplay) {
		// The open state goes to "customChordWindowOpen"; closing returns to the library and
		// clears the flag when the editor came from it, and otherwise brings the desktop back.
		chordEditorParent.SetActive(shouldDisplay);
		PlayerPrefs.SetInt("customChordWindowOpen", shouldDisplay ? 1 : 0);
		
		//Open Editor and update
		if (shouldDisplay) {
			playerScript.DisplayDesktop(false);
			playerScript.DisplayMenu(false);
			UpdateChordEditor();
		} 
		else {
			if (returnToLibrary) { DisplayChordLibrary(true); returnToLibrary = false; } else playerScript.DisplayDesktop(true);
		}
	}
	
	/// <summary>
	/// Order matters: returnToLibrary is still false when DisplayChordLibrary(false) runs, so that
	/// call reopens the progression editor, which the next call closes again; the flag is set last
	/// so closing the chord editor returns to the library.
	/// </summary>
	public void DisplayChordEditorFromLibrary() {
		DisplayChordEditor(true);
		DisplayChordLibrary(false);
		DisplayChordProgressionEditor(false);
		returnToLibrary = true;
		}
	
	/// <summary>
	/// Makes an editable custom copy whose index is the current ChordsList count, the next position
	/// an added chord takes.
	/// </summary>
	public void EditChordFromLibrary(int thisChordIndex) {
		chordEditorChord = new Chord();
		chordEditorChord.name = menuChordsList[thisChordIndex].name;
		chordEditorChord.index = ChordsList.Count;
		chordEditorChord.type = menuChordsList[thisChordIndex].type;
		// keys is the library chord's array itself until ToggleKeysMenu gives the editor chord a
		// new one.
		chordEditorChord.keys = menuChordsList[thisChordIndex].keys;
		chordEditorChord.graphic = customChordSprite;
		chordEditorChord.isCustom = true;
		chordEditorChord.showName = false;
		chordEditorChord.fretIndexes = new int[6];
		for (int i = 0; i < menuChordsList[thisChordIndex].fretIndexes.Length; i ++) chordEditorChord.fretIndexes[i] = menuChordsList[thisChordIndex].fretIndexes[i];
		DisplayChordEditorFromLibrary();
		}
		
	/// <summary>
	/// menuChordsList is rebuilt afterwards, so library button positions shift after a deletion.
	/// </summary>
	public void DeleteChordFromLibrary(int thisChordIndex) {
		// Removes by the chord's index field used as a list position; the custom chords after it
		// are renumbered, so each custom chord's index stays its place in ChordsList.
		ChordsList.RemoveAt(menuChordsList[thisChordIndex].index);
		for (int i = numberOfStockChords; i < ChordsList.Count; i ++) ChordsList[i].index = i;
		numberOfCustomChords --;
		StartCoroutine(UpdateChordLibrary());
		}
		
	/// <summary>
	/// Fills the editor from chordEditorChord: name, type label (any value outside 0 to 3 shows
	/// "Other"), keys joined with commas, and for each string the fret button colours, note labels
	/// and string/fret numbers.
	/// </summary>
	public void UpdateChordEditor() {
		Text thisText = null;
		
		//Update Name
		thisText = (Text)(chordEditorName.GetComponent(typeof(Text)));
		thisText.text = chordEditorChord.name;
		
		//Update Type
		thisText = (Text)(chordEditorType.GetComponent(typeof(Text)));
		string thisType = null;
		switch (chordEditorChord.type) {
			case 0:
				thisType = "Open"; break;
			case 1:
				thisType = "Barre"; break;
			case 2:
				thisType = "Power"; break;
			case 3:
				thisType = "Other"; break;
			default:
				thisType = "Other"; break;
		}	
		thisText.text = thisType;
		
		//Update Keys
		thisText = (Text)(chordEditorKeys.GetComponent(typeof(Text)));
		string thisKeysString = string.Empty;
		for (int i = 0; i < chordEditorChord.keys.Length; i ++) {
			if (i == 0) thisKeysString = thisKeysString + chordEditorChord.keys[i];
			else thisKeysString = thisKeysString + ", " + chordEditorChord.keys[i];
			}
		thisText.text = thisKeysString;
		
		//Update Frets
		Button thisFretButton = null;
		ColorBlock thisColorBlock;
		int thisFretButtonNoteIndex = 0;
		ChordEditorButtonController thisScript = null;
		for (int i = 0; i < chordEditorStringList.Length; i ++) {
			// 99 marks a muted string; no fret button then matches, so none is shown selected.
			if (chordEditorChord.fretIndexes[i] == 99) chordEditorStringList[i].muteLabel.SetActive(true); else chordEditorStringList[i].muteLabel.SetActive(false);
			for (int i2 = 0; i2 < chordEditorStringList[i].fretButtons.Length; i2 ++) {
				thisFretButton = (Button)chordEditorStringList[i].fretButtons[i2].GetComponent(typeof(Button));
				thisColorBlock = thisFretButton.colors;
				
				if (chordEditorChord.fretIndexes[i] == i2) {
					thisColorBlock.normalColor = chordEditorSelectedColor;
					thisColorBlock.highlightedColor = chordEditorSelectedColor; 
					} else {
						thisColorBlock.normalColor = chordEditorInactiveColor;
						thisColorBlock.highlightedColor = chordEditorInactiveColor;
						}
				thisFretButton.colors = thisColorBlock;
				 
				thisText = (Text)(chordEditorStringList[i].fretButtons[i2].GetComponentInChildren(typeof(Text)));
				// Labels start at the string's open note on fret 0 and step one chromatic note per
				// fret, wrapping: with 12 notes and open index 10 the frets show notes 10, 11, 0,
				// 1 and so on.
				if (i2 == 0) thisFretButtonNoteIndex = chordEditorStringList[i].openNoteIndex;
				thisText.text = chromaticNoteList[thisFretButtonNoteIndex];
				
				thisFretButtonNoteIndex ++;
				if (thisFretButtonNoteIndex >= chromaticNoteList.Length) thisFretButtonNoteIndex = 0;
					
				//Assign string and fret to script
				thisScript = (ChordEditorButtonController)(chordEditorStringList[i].fretButtons[i2].GetComponent(typeof(ChordEditorButtonController)));
    			thisScript.myString = i;
    			thisScript.myFret = i2;
    			}
    		}
		}
		
	public void DisplayChordEditorMenu(bool shouldDisplay) {
		chordEditorMenuParent.SetActive(shouldDisplay);
		if (shouldDisplay) {
			chordEditorMenuOn.SetActive(true);
			chordEditorMenuOff.SetActive(false);
			chordEditorMenuTime = Time.time;
		} else {
			chordEditorMenuOn.SetActive(false);
			chordEditorMenuOff.SetActive(true);
		}
	}
	
	public void AddChordToLibrary() {		
		// Free version: one custom chord; pro: no limit. The index is set to the next position
		// only when the chord will be added, and background image 4 is unlocked even when the
		// upgrade window opens.
		if (playerScript.isProVersion || numberOfCustomChords < 1) chordEditorChord.index = ChordsList.Count;
		// The library takes a copy, so edits still made in the open editor leave the added chord as it was.
		Chord thisLibraryChord = new Chord();
		thisLibraryChord.name = chordEditorChord.name;
		thisLibraryChord.index = chordEditorChord.index;
		thisLibraryChord.type = chordEditorChord.type;
		thisLibraryChord.keys = chordEditorChord.keys;
		thisLibraryChord.fretIndexes = new int[6];
		for (int i = 0; i < 6; i ++) thisLibraryChord.fretIndexes[i] = chordEditorChord.fretIndexes[i];
		thisLibraryChord.graphic = chordEditorChord.graphic;
		thisLibraryChord.isCustom = chordEditorChord.isCustom;
		thisLibraryChord.showName = chordEditorChord.showName;
		// The free version adds the copy only while no custom chord exists; otherwise the upgrade
		// window opens and the menu stays open.
		if (!playerScript.isProVersion) {
			if (numberOfCustomChords < 1) { ChordsList.Add(thisLibraryChord); numberOfCustomChords ++; DisplayChordEditorMenu(false); } else { playerScript.DisplayUpgradeToPro(true); }
			} else { ChordsList.Add(thisLibraryChord); numberOfCustomChords ++; DisplayChordEditorMenu(false); }		
		customizationsScript.UnlockBackgroundImage(4);
		}
	
	public void ResetChordToFirstProgressionChord() {
		SetChordHelper();
		DisplayChordEditorMenu(false);
		}
		
	/// <summary>
	/// Copies the first chord that isn't a rest into a new custom editor chord and refreshes the
	/// editor; an all-rest progression leaves the editor unchanged.
	/// </summary>
	public void SetChordHelper() {
		List<Chord> thisSimpleList = new List<Chord>();
			for (int i = 0; i < measureChords.Length; i ++) { if (measureChords[i].name != "Rest") thisSimpleList.Add(measureChords[i]); }
		if (thisSimpleList.Count == 0) return;
		Debug.Log("SetChordHelper | Setting chord editor chord to " + thisSimpleList[0].name + " | index: " + thisSimpleList[0].index);
		chordEditorChord = new Chord();
		chordEditorChord.name = thisSimpleList[0].name;
		chordEditorChord.type = thisSimpleList[0].type;
		chordEditorChord.keys = thisSimpleList[0].keys;
		chordEditorChord.fretIndexes = new int[6];
		for (int i = 0; i < 6; i ++) chordEditorChord.fretIndexes[i] = thisSimpleList[0].fretIndexes[i];
		chordEditorChord.isCustom = true;
		chordEditorChord.graphic = customChordSprite;
		UpdateChordEditor();
		}
	
	/// <summary>
	/// Strums the editor chord once as a down strum (type 0) at the current DSP time.
	/// </summary>
	public void PlayChordEditorChord() {
		PlayChord(0, chordEditorChord, AudioSettings.dspTime);
		}
		
	/// <summary>
	/// Update handles the typed name and its length limit.
	/// </summary>
	public void EditChordName() {
		myKeyboard = TouchScreenKeyboard.Open(chordEditorChord.name, TouchScreenKeyboardType.Default, false, false, false, false, chordEditorChord.name);
		keyboardOpen = true;
		editingChordName = true;
		}
		
	/// <summary>
	/// Closing the type menu refreshes the editor so the new type label appears.
	/// </summary>
	public void ToggleTypeMenu() {
		if (!chordEditorTypeMenu.activeSelf) chordEditorTypeMenu.SetActive(true); else { chordEditorTypeMenu.SetActive(false); UpdateChordEditor(); }
		}
		
	public void SetChordType(int thisType) {
		chordEditorChord.type = thisType;
		ToggleTypeMenu();
		}
	
	/// <summary>
	/// Opening ticks each toggle whose label is one of the chord's keys; closing builds a new keys
	/// array from the entries of chordEditorKeyStringList whose toggles are on.
	/// </summary>
	public void ToggleKeysMenu() {
		Toggle thisToggle = null;
		Text thisKeyLabelText = null;
		if (!chordEditorKeysMenu.activeSelf) { 
		chordEditorKeysMenu.SetActive(true);
		for (int i = 0; i < chordEditorKeysMenuToggles.Length; i ++) {
			thisToggle = (Toggle)chordEditorKeysMenuToggles[i].GetComponent(typeof(Toggle));
			thisKeyLabelText = (Text)chordEditorKeysMenuToggles[i].GetComponentInChildren(typeof(Text));
			
			// A key that doesn't match switches the toggle off until a later key matches; a chord
			// with no keys leaves the toggles as they were.
			for (int i2 = 0; i2 < chordEditorChord.keys.Length; i2 ++) {
				if (thisKeyLabelText.text == chordEditorChord.keys[i2]) {
					thisToggle.isOn = true;
					break;
				}
				thisToggle.isOn = false;
			}
		}
		
		} else { 
		chordEditorKeysMenu.SetActive(false);
		
		//When we close; make an array of selected keys
		List<string> thisKeysList = new List<string>();
		string thisKey = null;
		for (int i = 0; i < chordEditorKeysMenuToggles.Length; i ++) {
			thisToggle = (Toggle)chordEditorKeysMenuToggles[i].GetComponent(typeof(Toggle));
			// Keys come from chordEditorKeyStringList by position rather than from the labels, so
			// both arrays have to be in the same order.
			thisKey = chordEditorKeyStringList[i];
			if (thisToggle.isOn) thisKeysList.Add(thisKey);
		}
		
		//Assign all selected keys to this chord
		chordEditorChord.keys = new string[thisKeysList.Count];
		for (int i = 0; i < chordEditorChord.keys.Length; i ++) chordEditorChord.keys[i] = thisKeysList[i];

		//Update menu
		UpdateChordEditor();
		}
		
	}	
		
	public void ChoosePosition(int thisString, int thisFret) {
		// Tapping the selected fret again mutes the string with 99; any other fret becomes the
		// selected one.
		if (chordEditorChord.fretIndexes[thisString] == thisFret) chordEditorChord.fretIndexes[thisString] = 99; else
		chordEditorChord.fretIndexes[thisString] = thisFret;
		
		UpdateChordEditor();
		}
		
	public bool CheckForThisKey(string thisKey) {
		for (int i = 0; i < keys.Count; i ++) {
			if (keys[i] == thisKey) return true;
		}
		return false;
		}
		
	/// <summary>
	/// Adds the key only if it isn't already selected.
	/// </summary>
	public void AddKey(string thisKey) {
		bool found = false;
		for (int i = 0; i < keys.Count; i ++) {
			if (keys[i] == thisKey) found = true;
		}
		if (!found) keys.Add(thisKey);
		}
	
	
	public void RemoveKey(string thisKey) {
		for (int i = 0; i < keys.Count; i ++) {
			if (keys[i] == thisKey) keys.RemoveAt(i);
		}
		}
		
	/// <summary>
	/// Resolves each stored Chord.index to the last ChordsList chord with that index, falling back
	/// to position 35, and sends the beats per measure and integer measure count to the player; a
	/// stored value below 2 is changed to 4 in the file entry itself.
	/// </summary>
	public void LoadChordProgression(int thisIndex) {
		//Create chords array from our file
		measureChords = new Chord[chordFileList[thisIndex].chords.Length];
		for (int i = 0; i < measureChords.Length; i ++) {
			int thisChordIndex = 35;
			for (int i2 = 0; i2 < ChordsList.Count; i2 ++) { if (ChordsList[i2].index == chordFileList[thisIndex].chords[i]) thisChordIndex = i2; }
			measureChords[i] = ChordsList[thisChordIndex];
		}
		
		//Make sure we are using a valid total beats per measure
		if (chordFileList[thisIndex].beatsPerMeasure < 2) chordFileList[thisIndex].beatsPerMeasure = 4;
		
		int thisTotalMeasures = chordFileList[thisIndex].chords.Length / chordFileList[thisIndex].beatsPerMeasure;
		playerScript.SetBeatsPerMeasureAndMeasures(chordFileList[thisIndex].beatsPerMeasure, thisTotalMeasures);
		}
	
	/// <summary>
	/// Reads numberOfCustomChords entries from keys "CustomChord_0" upward and appends each as a
	/// custom chord with the custom sprite and an index equal to its list position.
	/// </summary>
	public void LoadChordsList() {
	
	//Load number of custom chords
	numberOfCustomChords = PlayerPrefs.GetInt("numberOfCustomChords", 0);
	
	//Upgrade chord progression list if we need to
	int thisUseUpdatedChords = PlayerPrefs.GetInt("usingUpdatedChords", 0);
	// When "usingUpdatedChords" has never been set, the stored count is dropped to 0 and the flag
	// is set, so older custom chord saves are not read.
	if (thisUseUpdatedChords == 0) { numberOfCustomChords = 0; PlayerPrefs.SetInt("usingUpdatedChords", 1); }
	
	//Only run this if we have custom chords
	if (numberOfCustomChords == 0) return;
	
	//Create list of chord save files
	List<CustomChordSave> thisListOfCustomChords = new List<CustomChordSave>();
	
	//Load them into our array
	for (int i = 0; i < numberOfCustomChords; i ++) {
		string thisString = PlayerPrefs.GetString("CustomChord_" + i);
		// Empty keys are skipped, so fewer chords than the count may be added.
		if (!String.IsNullOrEmpty(thisString)) {
			var thisBinaryFormatter = new BinaryFormatter();
			var thisMemoryStream = new MemoryStream(Convert.FromBase64String(thisString));
			thisListOfCustomChords.Add(thisBinaryFormatter.Deserialize(thisMemoryStream) as CustomChordSave);
			}
		}
	
	//Update loaded chords into chord list
	Chord thisTempChord = null;
	for (int i = 0; i < thisListOfCustomChords.Count; i ++) {
		thisTempChord = new Chord();
		thisTempChord.name = thisListOfCustomChords[i].name;
		thisTempChord.type = thisListOfCustomChords[i].type;
		thisTempChord.keys = thisListOfCustomChords[i].keys;
		thisTempChord.fretIndexes = thisListOfCustomChords[i].fretIndexes;
		thisTempChord.isCustom = true;
		thisTempChord.graphic = customChordSprite;
		thisTempChord.index = ChordsList.Count;
		ChordsList.Add(thisTempChord);
		}
	}
	
	/// <summary>
	/// Writes the chords from numberOfStockChords onward as CustomChordSave objects, one Base64
	/// string per key from "CustomChord_0"; nothing is written while the custom count is zero.
	/// </summary>
	public void SaveChordsList() {
		
	//Don't save if we don't have any custom chords
	if (numberOfCustomChords == 0) return;
	
	//Create list of only custom chords
	List<CustomChordSave> thisListOfCustomChords = new List<CustomChordSave>();
	CustomChordSave thisTempChord = null;
		
	for (int i = numberOfStockChords; i < ChordsList.Count; i ++) {
		thisTempChord = new CustomChordSave();
		thisTempChord.name = ChordsList[i].name;
		thisTempChord.type = ChordsList[i].type;
		thisTempChord.keys = ChordsList[i].keys;
		thisTempChord.fretIndexes = ChordsList[i].fretIndexes;
		thisListOfCustomChords.Add(thisTempChord);
		}
		
		var thisBinaryFormatter = new BinaryFormatter();
		var thisMemoryStream = new MemoryStream();
		int thisListCount = thisListOfCustomChords.Count;
		for (int i = 0; i < thisListCount; i++)	{
		thisBinaryFormatter.Serialize(thisMemoryStream, thisListOfCustomChords[i]);
		string thisString = Convert.ToBase64String(thisMemoryStream.GetBuffer());
		PlayerPrefs.SetString("CustomChord_" + i, thisString);
		thisMemoryStream = new MemoryStream();
		}
		
		PlayerPrefs.Save();
		
	}
	
	/// <summary>
	/// Saves the current progression as a new entry named enteredFilename, storing each beat's
	/// Chord.index, then rewrites the whole list to PlayerPrefs.
	/// </summary>
	public void SaveChords() {
		ChordFile thisChordFile = new ChordFile();
		thisChordFile.name = string.Empty + enteredFilename;
		thisChordFile.notes = currentNotes;
		thisChordFile.beatsPerMeasure = playerScript.beatsPerMeasure;
		thisChordFile.chords = new int[measureChords.Length];
		for (int i = 0; i < measureChords.Length; i ++) thisChordFile.chords[i] = measureChords[i].index;
		
		//Remove old autosave and add new chord
		if (thisChordFile.name.Contains("Autosave")) {
			// For an autosave, entries whose name contains "Autosave" are removed first, and the
			// new one goes on the end.
			for (int i = 0; i < chordFileList.Count; i ++) {
				if (chordFileList[i].name.Contains("Autosave"))
					chordFileList.RemoveAt(i);
			}
		}
		chordFileList.Add(thisChordFile);
		
		// "chordFileListLength" tells LoadChords how many "Progression" keys to read.
		PlayerPrefs.SetInt("chordFileListLength", chordFileList.Count);
		
		var thisBinaryFormatter = new BinaryFormatter();
		var thisMemoryStream = new MemoryStream();
		int thisListCount = chordFileList.Count;
		for (int i = 0; i < thisListCount; i++)	{
		thisBinaryFormatter.Serialize(thisMemoryStream, chordFileList[i]);
		PlayerPrefs.SetString("Progression" + i, Convert.ToBase64String(thisMemoryStream.GetBuffer()));
		thisMemoryStream = new MemoryStream();
		}
		
		PlayerPrefs.Save();
		}
	
	/// <summary>
	/// Rewrites the list as it is, without adding an entry.
	/// </summary>
	public void SaveNewChords() {
			PlayerPrefs.SetInt("chordFileListLength", chordFileList.Count);
		
		var thisBinaryFormatter = new BinaryFormatter();
		var thisMemoryStream = new MemoryStream();
		int thisListCount = chordFileList.Count;
		for (int i = 0; i < thisListCount; i++)	{
		thisBinaryFormatter.Serialize(thisMemoryStream, chordFileList[i]);
		PlayerPrefs.SetString("Progression" + i, Convert.ToBase64String(thisMemoryStream.GetBuffer()));
		thisMemoryStream = new MemoryStream();
		}
		
		PlayerPrefs.Save();
		}
	
	/// <summary>
	/// Appends to chordFileList rather than replacing it, so callers create a new list first; empty
	/// keys are skipped.
	/// </summary>
	public void LoadChords() {
		int thisCount = PlayerPrefs.GetInt("chordFileListLength", 0);
		
		for (int i = 0; i < thisCount; i ++) { 
			string thisString = PlayerPrefs.GetString("Progression" + i);
			if (!String.IsNullOrEmpty(thisString)) {
				var thisBinaryFormatter = new BinaryFormatter();
				var thisMemoryStream = new MemoryStream(Convert.FromBase64String(thisString));
				chordFileList.Add(thisBinaryFormatter.Deserialize(thisMemoryStream) as ChordFile);
	
			}
		}
	}
	
	/// <summary>
	/// Bonus files are refreshed by name on each run: a saved copy is removed and its flag key
	/// deleted, so the flag reads its default 1 and the bonus file is added fresh with the flag set
	/// to 0. If the user deleted it, no copy is found, the flag stays 0 and it isn't added back.
	/// </summary>
	public void AddBonusChords() {  
		//Go through each chord in bonus list and if it is in our chord file list, remove it from our chord file list, remove saved prefs, and re-save chords
		for (int i = 0; i < bonusChordsList.Count; i ++) {
			for (int i2 = 0; i2 < chordFileList.Count; i2 ++) {
				if (chordFileList[i2].name == bonusChordsList[i].name) { 
					chordFileList.RemoveAt(i2);
					PlayerPrefs.DeleteKey(string.Empty + bonusChordsList[i].name);
				}
			}
		}
		
		SaveNewChords();
		
		//for each chord in bonus list, check for saved prefs.  If it is 1, add it, and re-save it
		for (int i = 0; i < bonusChordsList.Count; i ++) {
			// The flag key is the bonus file's name, and a missing key counts as 1.
			int thisUnlocked = PlayerPrefs.GetInt(string.Empty + bonusChordsList[i].name, 1);
			if (thisUnlocked == 1) {
				chordFileList.Add(bonusChordsList[i]);
				PlayerPrefs.SetInt(string.Empty + bonusChordsList[i].name, 0);
				}
				
			}
			
		SaveNewChords();
		}
	
	///Strum Pattern File System Stuff///
	
	public void SaveStrumPatterns() {

		// Same storage scheme as SaveChords, with keys "strumFile" plus position and the count in
		// "strumFileListLength".
		StrumFile thisStrumFile = new StrumFile();
		thisStrumFile.name = string.Empty + enteredStrumFilename;
		// Values are copied into the new file's own strumPattern array.
		for (int i = 0; i < strumPattern.Length; i ++) { thisStrumFile.strumPattern[i] = strumPattern[i]; }

		//Remove old autosave and add new chord
		if (thisStrumFile.name.Contains("Autosave")) {
			for (int i = 0; i < strumFileList.Count; i ++) {
				if (strumFileList[i].name.Contains("Autosave"))
					strumFileList.RemoveAt(i);
			}
		}
		strumFileList.Add(thisStrumFile);
		
		PlayerPrefs.SetInt("strumFileListLength", strumFileList.Count);
		
		var thisBinaryFormatter = new BinaryFormatter();
		var thisMemoryStream = new MemoryStream();
		int thisListCount = strumFileList.Count;
		for (int i = 0; i < thisListCount; i++)	{
		thisBinaryFormatter.Serialize(thisMemoryStream, strumFileList[i]);
		PlayerPrefs.SetString("strumFile" + i, Convert.ToBase64String(thisMemoryStream.GetBuffer()));
		thisMemoryStream = new MemoryStream();
		}
		
		PlayerPrefs.Save();
		}
		
	/// <summary>
	/// Rewrites the list without adding a pattern; used after a deletion and after the bonus
	/// patterns are added.
	/// </summary>
	public void SaveStrumPatternsWithoutAutosave() {
		
			PlayerPrefs.SetInt("strumFileListLength", strumFileList.Count);
		
		var thisBinaryFormatter = new BinaryFormatter();
		var thisMemoryStream = new MemoryStream();
		int thisListCount = strumFileList.Count;
		for (int i = 0; i < thisListCount; i++)	{
		thisBinaryFormatter.Serialize(thisMemoryStream, strumFileList[i]);
		PlayerPrefs.SetString("strumFile" + i, Convert.ToBase64String(thisMemoryStream.GetBuffer()));
		thisMemoryStream = new MemoryStream();
		}
		
		PlayerPrefs.Save();
		}
	
	/// <summary>
	/// Appends to strumFileList; Start and DeleteStrumFile create a new list before calling.
	/// </summary>
	public void LoadStrumFiles() {
		int thisCount = PlayerPrefs.GetInt("strumFileListLength", 0);
		
		for (int i = 0; i < thisCount; i ++) { 
			string thisString = PlayerPrefs.GetString("strumFile" + i);
			if (!String.IsNullOrEmpty(thisString)) {
				var thisBinaryFormatter = new BinaryFormatter();
				var thisMemoryStream = new MemoryStream(Convert.FromBase64String(thisString));
				strumFileList.Add(thisBinaryFormatter.Deserialize(thisMemoryStream) as StrumFile);
	
			}
		}
	}
	
	/// <summary>
	/// Unlike the bonus progressions, every bonus pattern is added back each time this runs, after
	/// saved copies with the same name are removed; the flag keys written here are not read in this
	/// method.
	/// </summary>
	public void LoadBonusStrumFiles() {  
		//Go through each strum pattern in bonus list and if it is in our strum pattern file list, remove it from our strum pattern file list, remove saved prefs, and re-save strum patterns
		for (int i = 0; i < bonusStrumFileList.Length; i ++) {
			for (int i2 = 0; i2 < strumFileList.Count; i2 ++) {
				if (strumFileList[i2].name == bonusStrumFileList[i].name) { 
					strumFileList.RemoveAt(i2);
					PlayerPrefs.DeleteKey(string.Empty + bonusStrumFileList[i].name);
					}
			}
		}
		
		//Add each strum pattern in bonus list and re-save
		for (int i = 0; i < bonusStrumFileList.Length; i ++) {
			strumFileList.Add(bonusStrumFileList[i]);
			PlayerPrefs.SetInt(string.Empty + bonusStrumFileList[i].name, 0);
			}
		
		SaveStrumPatternsWithoutAutosave();
		}
	
	/// <summary>
	/// Clears the flag of every master key, then sets 1 for each master key that is selected;
	/// selected names not in masterKeyList are not stored.
	/// </summary>
	public void SaveKeyChoices () {
		//Set all to false
		for (int i = 0; i < masterKeyList.Count; i ++) {
			PlayerPrefs.SetInt("ChosenKey" + masterKeyList[i].name, 0);
			}
		
		//Get only selected keys
		List<string> chosenKeys = new List<string>();
		
		for (int i = 0; i < masterKeyList.Count; i ++) {
			for (int i2 = 0; i2 < keys.Count; i2 ++) {
				if (masterKeyList[i].name == keys[i2]) chosenKeys.Add(keys[i2]);
				}
			}
			
		//Set only selected keys
		for (int i = 0; i < masterKeyList.Count; i ++) {
			for (int i2 = 0; i2 < chosenKeys.Count; i2 ++) {
				if (masterKeyList[i].name == chosenKeys[i2]) PlayerPrefs.SetInt("ChosenKey" + masterKeyList[i].name, 1);
				}
			}
			
		PlayerPrefs.Save();
		}
	
	public void LoadKeyChoices() {
		keys = new List<string>();
		// With no "ChosenKeyC" value stored (99 as the missing marker) only C is selected;
		// otherwise each master key is selected when its flag is 1 or missing.
		if (PlayerPrefs.GetInt("ChosenKeyC", 99) == 99) { keys.Add("C"); } else {
		for (int i = 0; i < masterKeyList.Count; i ++) {
			int thisCurrentState = PlayerPrefs.GetInt("ChosenKey" + masterKeyList[i].name, 1);
			if (thisCurrentState == 1) keys.Add(masterKeyList[i].name);
			}
		}
	}
}
