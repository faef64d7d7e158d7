/*
 * Edits, plays and stores a 16-step drum pattern made of DrumSoundList indices, one per eighth
 * note. It plays the pattern either as a standalone loop timed from the player's bpm or in step
 * with an outside beat clock through SetBeatVariables and UpdateBeat. Each eighth position plays
 * on its own AudioSource in mySources, so a clip scheduled at one position does not replace a clip
 * scheduled at another. drumFileList is the in-memory list of saved patterns: Start fills it from
 * PlayerPrefs, merges bonusSequences into it and pads short patterns. Many UI actions store an
 * "Autosave" entry through SaveDrumSequences, which changes the list at once but writes
 * PlayerPrefs a frame later. Start must run first, because it creates the audio sources and the
 * list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class DrumsController : MonoBehaviour
{
    private Player playerScript;
    private CustomizationsController customizationsScript;
    public AudioSource[] mySources;
    [NonSerialized]
    public float masterVolume;
    /// <summary>
    /// Current step. It wraps at 16 in the standalone loop and at total8ths when UpdateBeat drives
    /// it.
    /// </summary>
    public int eighthBeat;
    /// <summary>
    /// Steps per measure on the outside-clock path, set to twice the beats per measure. It must
    /// stay at 16 or below, the length of mySources and currentSequence.
    /// </summary>
    private int total8ths = 8;
    /// <summary>
    /// Only the value 1 lets UpdateBeat and SetBeatVariables play. ToggleDrums turns any nonzero
    /// value into 0.
    /// </summary>
    public int drumsOn = 1;
    /// <summary>
    /// The pattern being edited or played. Loading assigns a clone here, so edits never change a
    /// stored DrumFile until it is saved again.
    /// </summary>
    public int[] currentSequence = new int[16];
    private float touchTime;
    private float showEditorMenuTime;
    /// <summary>
    /// Step slot picked by ChooseDrumBeat. ChooseDrumSound writes the chosen sound into this slot.
    /// </summary>
    private int currentElement;
    public DrumSound[] DrumSoundList;
    public List<DrumFile> drumFileList;
    public List<DrumFile> bonusSequences;
    /// <summary>
    /// Name for the next SaveDrumSequences call. That method reads it and empties it as soon as it
    /// starts.
    /// </summary>
    private string enteredFilename;
    private string loadedText;
    private TouchScreenKeyboard myKeyboard;
    private bool keyboardOpen;
    private bool isPlaying;
    private float playStartTime;
    private float nextCueTime;
    private double playStartTimedsp;
    /// <summary>
    /// dsp-clock time at which the next step is scheduled. nextCueTime is the frame-clock time at
    /// which Update issues that schedule.
    /// </summary>
    private double nextEighthTime;
    private float eighthInterval;
    private int currentEighth;
    /// <summary>
    /// Number of completed 16-step passes since PlayDrumLoop. Both cue times are derived from it
    /// rather than accumulated.
    /// </summary>
    private int currentLoop;

    public GameObject drumsIconOff;
    public GameObject drumsIconOn;
    public GameObject editorParent;
    public GameObject editorMenuOff;
    public GameObject editorMenuOn;
    public GameObject editorMenuParent;
    public GameObject editorTrackName;
    public GameObject[] editorBeats;
    public Color colorSnare;
    public Color colorKick;
    public Color colorTom;
    public Color colorHiHat;
    public Color colorShaker;
    public Color colorRest;
    public GameObject playButton;
    public GameObject stopButton;
    public GameObject libraryParent;
    public GameObject[] libraryChoosingObjects;
    public Color notChoosingColor;
    public Color choosingColor;
    public GameObject loadParent;
    public GameObject drumFilePrefab;
    public GameObject[] drumFilePrefabs;
    public GameObject loadContentParent;
    public float drumFileContentParentMinHeight;
    public GameObject loadScrollbar;

    public void Start()
    {
        playerScript = (Player)GameObject.FindWithTag("PlayerParent").GetComponent(typeof(Player));
        customizationsScript = (CustomizationsController)GameObject.FindWithTag("Customizations").GetComponent(typeof(CustomizationsController));
        masterVolume = PlayerPrefs.GetFloat("drumVolume", 1.0f);
        mySources = new AudioSource[16];
        for (var i = 0; i < 16; i++)
        {
            var newGameObject = new GameObject("Player");
            newGameObject.transform.parent = this.gameObject.transform;
            mySources[i] = newGameObject.AddComponent<AudioSource>();
            mySources[i].volume = masterVolume;
        }

        drumsOn = PlayerPrefs.GetInt("drumsOn", 1);
        drumFileList = new List<DrumFile>();
        // LoadDrumSequences appends, so the list is recreated just before. The order matters:
        // bonus entries must be present before padding, and padding must happen before an entry is
        // copied into currentSequence.
        LoadDrumSequences();
        AddBonusSequences();
        ConvertDrumFiles();

        var foundAutosave = false;

        // The loop does not stop at a match, so if several names contain "Autosave" the last one
        // wins.
        for (var i = 0; i < drumFileList.Count; i++)
        {
            if (drumFileList[i].name.Contains("Autosave"))
            {
                currentSequence = (int[])drumFileList[i].sequence.Clone();
                loadedText = drumFileList[i].name;
                foundAutosave = true;
            }
        }

        if (!foundAutosave)
        {
            // The fallback uses index 7, so the list must hold at least eight entries at this
            // point.
            currentSequence = (int[])drumFileList[7].sequence.Clone();
            loadedText = drumFileList[7].name;
        }

        DisplayDrumsIcon(true);

        var thisRectTransform = (RectTransform)loadContentParent.GetComponent(typeof(RectTransform));
        // The load list's starting height becomes the floor that UpdateLoadWindow never shrinks
        // below.
        drumFileContentParentMinHeight = thisRectTransform.rect.height;
    }

    public void Update()
    {
        if (Input.touchCount > 0 &&
            Input.touches[0].phase == TouchPhase.Began)
        {
            touchTime = Time.time;
        }

        if (keyboardOpen)
        {
            // File names are capped at 16 characters by trimming the keyboard text on every frame.
            if (myKeyboard.text.Length > 16)
            {
                myKeyboard.text = myKeyboard.text.Substring(0, 16);
            }

            enteredFilename = myKeyboard.text;

            // In the Windows editor this check passes on the first frame the keyboard is open, so
            // the save happens at once.
            if (myKeyboard.done || Application.platform == RuntimePlatform.WindowsEditor)
            {
                if (enteredFilename == string.Empty)
                {
                    // An empty name is numbered after the list size. For example, with 5 files the
                    // save is named "My Drum Sequence 6".
                    enteredFilename = "My Drum Sequence " + (drumFileList.Count + 1);
                }

                loadedText = enteredFilename;
                StartCoroutine(SaveDrumSequences());
                keyboardOpen = false;
                UpdateEditor();
            }
        }

        //RemoveEditorMenu
        if (Time.time > showEditorMenuTime + 0.1f &&
            Input.touchCount > 0 &&
            Input.touches[0].phase == TouchPhase.Ended)
        {
            // Any touch that ends more than 0.1 s after the menu was shown closes it, even if it
            // is already closed. Each such close also stores an Autosave. A touch ending within
            // the first 0.1 s is ignored.
            DisplayEditorMenu(false);
        }

        if (isPlaying)
        {
            if (Time.time >= nextCueTime)
            {
                eighthBeat++;

                if (eighthBeat >= 16)
                {
                    eighthBeat = 0;
                    currentLoop++;
                }

                PlayDrums(eighthBeat, nextEighthTime);

                // Both times are computed from the start time instead of being summed step by
                // step, so rounding does not drift across loops. For example, at 120 bpm the
                // interval is 0.25 s and one loop lasts 4 s. After step 3 of loop 1, the next cue
                // is start + 4 + 0.25 × 4 = start + 5 s.
                nextCueTime = playStartTime + (currentLoop * (eighthInterval * 16)) + eighthInterval * (eighthBeat + 1);
                nextEighthTime = playStartTimedsp + (currentLoop * (eighthInterval * 16)) + eighthInterval * (eighthBeat + 1);
            }
        }
    }

    public void OnApplicationPause()
    {
        // Saving is skipped during the first five seconds of play time.
        if (Time.time >= 5.0f)
        {
            enteredFilename = "Autosave";
            StartCoroutine(SaveDrumSequences());
        }
    }

    public void OnApplicationQuit()
    {
        if (Time.time >= 5.0f)
        {
            enteredFilename = "Autosave";
            StartCoroutine(SaveDrumSequences());
            // the app ends before the coroutine resumes, so the list it added to is written now
            ResaveDrumSequences();
        }
    }

    public void ClearDrums()
    {
        // Every slot is set to sound index 0, the same value ConvertDrumFiles uses for padding.
        for (var i = 0; i < currentSequence.Length; i++)
        {
            currentSequence[i] = 0;
        }
    }

    /// <summary>
    /// Called with the dsp time of the next outside beat. It advances the step and schedules the
    /// step after it, one eighth ahead. For example, with total8ths 8, a step of 7 wraps to 0 and
    /// step 1 is scheduled. A step of 6 becomes 7 and step 0 is scheduled.
    /// </summary>
    public void UpdateBeat(double nextBeatTime)
    {
        eighthBeat++;

        if (eighthBeat >= total8ths)
        {
            eighthBeat = 0;
        }

        var nextEighthBeat = eighthBeat + 1;

        if (nextEighthBeat >= total8ths)
        {
            nextEighthBeat = 0;
        }

        if (drumsOn == 1)
        {
            PlayDrums(nextEighthBeat, nextBeatTime);
        }
    }

    public void SetBeatVariables(int thisBeatsPerMeasure, double nextBeatTime)
    {
        // For example, 4 beats per measure gives 8 steps, so only currentSequence[0..7] are used
        // on this path.
        total8ths = thisBeatsPerMeasure * 2;
        eighthBeat = 0;

        if (drumsOn == 1)
        {
            // Step 0 sounds immediately on source 0, and step 1 is scheduled for the given beat
            // time.
            mySources[0].GetComponent<AudioSource>().clip = DrumSoundList[currentSequence[eighthBeat]].clip;
            mySources[0].GetComponent<AudioSource>().volume = masterVolume;
            mySources[0].GetComponent<AudioSource>().Play();
            PlayDrums(1, nextBeatTime);
        }
    }

    public void PlayDrums(int thisEighthBeat, double thisTime)
    {
        // The step number selects both the AudioSource and the slot, so it must be 0–15. The slot
        // value selects the DrumSoundList entry.
        mySources[thisEighthBeat].GetComponent<AudioSource>().clip = DrumSoundList[currentSequence[thisEighthBeat]].clip;
        mySources[thisEighthBeat].GetComponent<AudioSource>().volume = masterVolume;
        mySources[thisEighthBeat].GetComponent<AudioSource>().PlayScheduled(thisTime);
    }

    public void StopPlaying()
    {
        eighthBeat = 0;

        // All 16 per-step sources are stopped, not only the one currently playing.
        for (var i = 0; i < 16; i++)
        {
            mySources[i].GetComponent<AudioSource>().Stop();
        }
    }

    public void PlayDrumLoop()
    {
        playButton.SetActive(false);
        stopButton.SetActive(true);
        isPlaying = true;
        playStartTime = Time.time;
        playStartTimedsp = AudioSettings.dspTime;
        var thisBpm = playerScript.bpm;
        // Eighth-note length in seconds. For example, 120 bpm gives 60 / 240 = 0.25 s.
        eighthInterval = 60 / (float)(thisBpm * 2);
        eighthBeat = 0;
        currentLoop = 0;
        nextCueTime = playStartTime + (currentLoop * (eighthInterval * 16)) + eighthInterval * (eighthBeat + 1);
        nextEighthTime = playStartTimedsp + (currentLoop * (eighthInterval * 16)) + eighthInterval * (eighthBeat + 1);
        // Step 0 is scheduled at the current dsp time. Update schedules the later steps as their
        // cue times pass.
        PlayDrums(eighthBeat, playStartTimedsp);
        eighthBeat = 0;
    }

    public void StopDrumLoop()
    {
        playButton.SetActive(true);
        stopButton.SetActive(false);
        isPlaying = false;
        StopPlaying();
    }

    public void DisplayDrumsIcon(bool shouldDisplay)
    {
        if (shouldDisplay)
        {
            // Any value other than 1 shows the off icon.
            if (drumsOn == 1)
            {
                drumsIconOn.SetActive(true);
                drumsIconOff.SetActive(false);
            }
            else
            {
                drumsIconOn.SetActive(false);
                drumsIconOff.SetActive(true);
            }
        }
        else
        {
            drumsIconOn.SetActive(false);
            drumsIconOff.SetActive(false);
        }
    }

    public void ToggleDrums()
    {
        if (drumsOn == 0)
        {
            drumsOn = 1;
        }
        else
        {
            drumsOn = 0;
        }

        DisplayDrumsIcon(true);
    }

    public void DisplayDrumTrackEditor(bool shouldDisplay)
    {
        editorParent.SetActive(shouldDisplay);
        // The editor's open state is saved to PlayerPrefs each time it changes.
        PlayerPrefs.SetInt("drumEditorOpen", shouldDisplay ? 1 : 0);

        if (shouldDisplay)
        {
            UpdateEditor();
            // Hiding the editor does not bring the desktop back. CloseDrumTrackEditor does that,
            // so other windows can replace the editor without revealing the desktop.
            playerScript.DisplayDesktop(false);
        }
    }

    public void CloseDrumTrackEditor()
    {
        DisplayDrumTrackEditor(false);
        playerScript.DisplayDesktop(true);
        StopDrumLoop();
    }

    public void UpdateEditor()
    {
        // Menu
        editorMenuOff.SetActive(true);
        editorMenuOn.SetActive(false);
        editorMenuParent.SetActive(false);

        // Title
        var thisText = (Text)editorTrackName.GetComponent(typeof(Text));
        thisText.text = loadedText;

        // Beats
        Button thisButton = null;
        ColorBlock colors;

        // Each step button takes its sound's colour as normal and highlighted colour and its
        // sound's name as label. This assumes editorBeats has at least as many entries as
        // currentSequence.
        for (var i = 0; i < currentSequence.Length; i++)
        {
            thisButton = (Button)editorBeats[i].GetComponent(typeof(Button));
            colors = thisButton.colors;
            colors.normalColor = DrumSoundList[currentSequence[i]].color;
            colors.highlightedColor = DrumSoundList[currentSequence[i]].color;
            colors.pressedColor = Color.white;
            thisButton.colors = colors;
            thisText = (Text)editorBeats[i].GetComponentInChildren(typeof(Text));
            thisText.text = DrumSoundList[currentSequence[i]].name;
        }
    }

    public void ChooseDrumBeat(int thisBeat)
    {
        currentElement = thisBeat;
        // Opening the library hides the editor. Returning through DisplayLibrary(false) shows the
        // editor and refreshes it with the new choice.
        DisplayLibrary(true);
        StopDrumLoop();
    }

    public void DisplayLibrary(bool shouldDisplay)
    {
        libraryParent.SetActive(shouldDisplay);

        if (shouldDisplay)
        {
            UpdateLibrary();
            DisplayDrumTrackEditor(false);
        }
        else
        {
            DisplayDrumTrackEditor(true);
        }
    }

    public void UpdateLibrary()
    {
        Text thisText = null;

        for (var i = 0; i < libraryChoosingObjects.Length; i++)
        {
            thisText = (Text)libraryChoosingObjects[i].GetComponent(typeof(Text));

            // Highlights the library entry at the same index as the chosen step slot.
            if (i != currentElement)
            {
                thisText.color = notChoosingColor;
            }
            else
            {
                thisText.color = choosingColor;
            }
        }
    }

    public void ChooseDrumSound(int thisIndex)
    {
        currentSequence[currentElement] = thisIndex;
        DisplayLibrary(false);
        // Choosing any sound unlocks background image 7.
        customizationsScript.UnlockBackgroundImage(7);
    }

    public void PlayDrumSound(int thisIndex)
    {
        // Preview plays immediately on source 0. That source is shared with step 0, so a preview
        // can cut off step 0 or be cut off by it.
        mySources[0].GetComponent<AudioSource>().clip = DrumSoundList[thisIndex].clip;
        mySources[0].GetComponent<AudioSource>().volume = masterVolume;
        mySources[0].GetComponent<AudioSource>().Play();
    }

    public void DisplayEditorMenu(bool shouldDisplay)
    {
        editorMenuParent.SetActive(shouldDisplay);

        if (shouldDisplay)
        {
            editorMenuOff.SetActive(false);
            editorMenuOn.SetActive(true);
            // Recorded for the 0.1 s guard in Update.
            showEditorMenuTime = Time.time;
            StopDrumLoop();
        }
        else
        {
            editorMenuOff.SetActive(true);
            editorMenuOn.SetActive(false);
            // Closing the menu always stores the current pattern as Autosave.
            enteredFilename = "Autosave";
            StartCoroutine(SaveDrumSequences());
        }
    }

    public void ClearDrumTrack()
    {
        // The pattern is cleared before the menu closes, so the Autosave that closing triggers
        // stores the empty pattern.
        ClearDrums();
        DisplayEditorMenu(false);
        loadedText = string.Empty;
        UpdateEditor();
    }

    public void ResetDrumTrackToDefault()
    {
        // Requires at least seven bonus sequences. Both the save here and the menu close store an
        // Autosave.
        currentSequence = (int[])bonusSequences[6].sequence.Clone();
        loadedText = bonusSequences[6].name;
        enteredFilename = "Autosave";
        StartCoroutine(SaveDrumSequences());
        DisplayEditorMenu(false);
        UpdateEditor();
    }

    public void SaveDrumTrackAs()
    {
        if (!playerScript.isProVersion)
        {
            playerScript.DisplayUpgradeToPro(true);
        }
        else
        {
            // The keyboard starts with enteredFilename, which is empty after any earlier save.
            // Closing the menu below also saves, and that save empties enteredFilename before
            // Update starts copying the keyboard text into it.
            myKeyboard = TouchScreenKeyboard.Open(enteredFilename, TouchScreenKeyboardType.Default, false, false, false, false, "My Drum Sequence");
            keyboardOpen = true;
            DisplayEditorMenu(false);
        }
    }

    public void DisplayLoadWindow(bool shouldDisplay)
    {
        loadParent.SetActive(shouldDisplay);

        if (shouldDisplay)
        {
            DisplayDrumTrackEditor(false);
            // Closing the menu stores an Autosave first, so the list built here already includes
            // the current pattern.
            DisplayEditorMenu(false);
            StartCoroutine(UpdateLoadWindow());
        }
        else
        {
            DisplayDrumTrackEditor(true);
        }
    }

    public IEnumerator UpdateLoadWindow()
    {
        // Remove the prefab gameobjects
        for (var i = 0; i < drumFilePrefabs.Length; i++)
        {
            Destroy(drumFilePrefabs[i]);
        }

        // One row is kept per file, so rows line up with drumFileList indices.
        drumFilePrefabs = new GameObject[drumFileList.Count];

        // Create text and buttons
        GameObject thisGameObject = null;
        Text thisText = null;
        DrumFilePrefabController thisScript = null;

        for (var i = 0; i < drumFileList.Count; i++)
        {
            thisGameObject = Instantiate(drumFilePrefab);
            thisGameObject.transform.parent = loadContentParent.transform;
            thisGameObject.transform.localScale = new Vector3(1, 1, 1);
            drumFilePrefabs[i] = thisGameObject;
            thisText = (Text)thisGameObject.GetComponentInChildren(typeof(Text));
            thisText.text = drumFileList[i].name;
            thisScript = (DrumFilePrefabController)thisGameObject.GetComponent(typeof(DrumFilePrefabController));
            // The row stores its list index, which is the value ChooseDrumFile and DeleteDrumFile
            // take.
            thisScript.fileIndex = i;
        }

        // expand the content so we can scroll to the bottom
        var thisHeight = 50f * drumFilePrefabs.Length - 10f;

        if (thisHeight < drumFileContentParentMinHeight)
        {
            thisHeight = drumFileContentParentMinHeight;
        }

        var thisRectTransform = (RectTransform)loadContentParent.GetComponent(typeof(RectTransform));
        thisRectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, thisHeight);

        // Waiting until the end of the frame lets the new size and rows take effect before the
        // scrollbar is moved.
        yield return new WaitForEndOfFrame();

        // Move to bottom of scrollbar
        var thisScrollbar = (Scrollbar)loadScrollbar.GetComponent(typeof(Scrollbar));
        thisScrollbar.value = 1;
    }

    public void ChooseDrumFile(int thisIndex)
    {
        // A clone is taken, so editing does not change the listed entry.
        currentSequence = (int[])drumFileList[thisIndex].sequence.Clone();
        loadedText = drumFileList[thisIndex].name;
        DisplayLoadWindow(false);
        DisplayDrumTrackEditor(true);
        enteredFilename = "Autosave";
        StartCoroutine(SaveDrumSequences());
    }

    public void DeleteDrumFile(int thisIndex)
    {
        drumFileList.RemoveAt(thisIndex);
        // Rewrites keys 0..n-1 and the new count. The key for the old last index stays in
        // PlayerPrefs, but LoadDrumSequences reads only up to the stored count.
        ResaveDrumSequences();
        drumFileList = new List<DrumFile>();
        // Reloading from PlayerPrefs makes the list match what was just written.
        LoadDrumSequences();
        StartCoroutine(UpdateLoadWindow());
    }

    public IEnumerator SaveDrumSequences()
    {
        DrumFile thisDrumFile = new DrumFile();
        thisDrumFile.name = string.Empty + enteredFilename;
        // The name is taken and cleared before the first yield, so StartCoroutine returns only
        // after this and the list change below are done.
        enteredFilename = string.Empty;
        thisDrumFile.sequence = (int[])currentSequence.Clone();

        // If we have an Autosave, remove the old one before adding the new one
        if (thisDrumFile.name.Contains("Autosave"))
        {
            for (var i = 0; i < drumFileList.Count; i++)
            {
                if (drumFileList[i].name.Contains("Autosave"))
                {
                    drumFileList.RemoveAt(i);
                }
            }
        }

        drumFileList.Add(thisDrumFile);
        // PlayerPrefs is written one frame later. If the app quits first, only the in-memory list
        // holds the change.
        yield return null;
        PlayerPrefs.SetInt("drumFileListLength", drumFileList.Count);
        var myFormatter = new BinaryFormatter();
        var myStream = new MemoryStream();

        var myCount = drumFileList.Count;

        for (var i = 0; i < myCount; i++)
        {
            myFormatter.Serialize(myStream, drumFileList[i]);
            // Each file is stored as Base64 of its BinaryFormatter bytes under "DrumSequence" plus
            // its index. A fresh stream per file keeps entries from running together.
            PlayerPrefs.SetString("DrumSequence" + i, Convert.ToBase64String(myStream.GetBuffer()));
            myStream = new MemoryStream();
        }

        PlayerPrefs.Save();
    }

    public void ResaveDrumSequences()
    {
        // Writes the current list the same way SaveDrumSequences does, but synchronously and
        // without adding an entry.
        PlayerPrefs.SetInt("drumFileListLength", drumFileList.Count);
        var myFormatter = new BinaryFormatter();
        var myStream = new MemoryStream();

        var myCount = drumFileList.Count;

        for (var i = 0; i < myCount; i++)
        {
            myFormatter.Serialize(myStream, drumFileList[i]);
            PlayerPrefs.SetString("DrumSequence" + i, Convert.ToBase64String(myStream.GetBuffer()));
            myStream = new MemoryStream();
        }

        PlayerPrefs.Save();
    }

    public void LoadDrumSequences()
    {
        // Entries are appended, so callers reset drumFileList first. Missing or empty keys are
        // skipped, and a payload that is not a DrumFile adds null.
        var myCount = PlayerPrefs.GetInt("drumFileListLength", 0);

        for (var i = 0; i < myCount; i++)
        {
            var myString = PlayerPrefs.GetString("DrumSequence" + i);

            if (!string.IsNullOrEmpty(myString))
            {
                var myFormatter = new BinaryFormatter();
                var myStream = new MemoryStream(Convert.FromBase64String(myString));
                drumFileList.Add(myFormatter.Deserialize(myStream) as DrumFile);
            }
        }
    }

    public void AddBonusSequences()
    {
        // Remove any bonus sequences - they are added to the files below
        for (var i = 0; i < bonusSequences.Count; i++)
        {
            for (var j = 0; j < drumFileList.Count; j++)
            {
                if (drumFileList[j].name == bonusSequences[i].name)
                {
                    drumFileList.RemoveAt(j);
                    // Deleting the flag makes the GetInt below return its default of 1. A bonus
                    // still in the list is therefore replaced by the Inspector copy. A bonus the
                    // user deleted keeps its flag at 0 and is not added back.
                    PlayerPrefs.DeleteKey(string.Empty + bonusSequences[i].name);
                }
            }
        }

        for (var i = 0; i < bonusSequences.Count; i++)
        {
            var thisUnlocked = PlayerPrefs.GetInt(string.Empty + bonusSequences[i].name, 1);

            if (thisUnlocked == 1)
            {
                drumFileList.Add(bonusSequences[i]);
                PlayerPrefs.SetInt(string.Empty + bonusSequences[i].name, 0);
            }
        }

        // Bonus entries now sit at the end of the list and are written back immediately.
        ResaveDrumSequences();
    }

    public void ConvertDrumFiles()
    {
        // If we have fewer than 16 notes in a sequence, copy them to 16 spots and fill the rest
        int[] thisArray;

        for (var i = 0; i < drumFileList.Count; i++)
        {
            // For example, an 8-step sequence keeps its steps in slots 0–7 and gets sound 0 in
            // slots 8–15. Sequences of 16 or more steps are left unchanged.
            if (drumFileList[i].sequence.Length < 16)
            {
                thisArray = new int[16];

                for (var j = 0; j < 16; j++)
                {
                    if (j < drumFileList[i].sequence.Length)
                    {
                        thisArray[j] = drumFileList[i].sequence[j];
                    }
                    else
                    {
                        thisArray[j] = 0;
                    }
                }

                drumFileList[i].sequence = thisArray;
            }
        }
    }

    public void Main()
    {
    }
}
