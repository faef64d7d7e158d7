/*
 * Downloads chord progressions shared by players from a web endpoint, shows them in a scrollable
 * list for import, and uploads the player's current progression as a new shared row. Start reads
 * the saved last-download time, then runs ConnectToDB, which splits the response into rows.
 * PopulateProgressions parses those rows into sqlProgressionList, and DeserializeProgressions
 * turns them into chordProgressionList. The noConnection flag set by each fetch decides whether
 * the download and share windows open or the no-connection window shows instead. Imports by free
 * users are throttled by comparing the current time with lastDownloadDateTime, which is kept in
 * PlayerPrefs as a Base64 BinaryFormatter blob.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Text;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

[Serializable]
public class SQLControllerJava : MonoBehaviour 
{
    ChordController chordScript;
    Player playerScript;
    TipsController tipsScript;
    CustomizationsController customizationsScript;

    /// <summary>
    /// Measured in hours, because ImportChordProgression adds it to lastDownloadDateTime with
    /// AddHours.
    /// </summary>
    public int                      freeVersionDownloadInterval;

    public WWW                      tableRowsData;
    public string                   tableRowsDataString;
    /// <summary>
    /// One entry per ';'-separated segment of the response; PopulateProgressions skips the last
    /// entry.
    /// </summary>
    public string[]                 tableRows;
    /// <summary>
    /// Set by ConnectToDB and ReConnectToDB when the first row is empty; the Display methods read
    /// it to choose the no-connection window over their own.
    /// </summary>
    bool                            noConnection;
    /// <summary>
    /// When no pref is saved, GetPlayerPrefs sets this to one day ago, so with an interval of 24
    /// hours or less the first import is allowed.
    /// </summary>
    DateTime                        lastDownloadDateTime;
    public bool                     resetLastDownloadDateTimePlayerPref;

    public List<SQLChordProgression> sqlProgressionList;
    /// <summary>
    /// Position matters: PopulateProgressions maps index 0 to ID, 1 to name, 2 to beats per
    /// measure, 3 to serialized data, 4 to notes, 5 to uploader ID and 6 to upload date, and each
    /// entry is the label searched for in a row.
    /// </summary>
    public string[]                 variableNames;

    public List<ChordFile>          chordProgressionList;
    public int                      importIndex;
    public GameObject               loadProgressionWindow;
    /// <summary>
    /// Rows made by UpdateSQLProgressionFileDisplay; they are destroyed and rebuilt on each
    /// refresh.
    /// </summary>
    public GameObject[]             progressionFilePrefabs;
    public GameObject               progressionFilePrefab;
    public GameObject               progressionFileContentParent;
    public float                    progressionFileContentParentMinHeight;
    public GameObject               progressionFileScrollbar;
    public GameObject               refreshButton;
    public GameObject               refreshLoadingText;

    public GameObject               noConnectionParent;
    public GameObject               unableToConnectParent;
    public GameObject               reconnectingParent;
    public GameObject               connectionSuccessfulParent;
    /// <summary>
    /// Read once by CloseDownloadSQLProgressionWindow, then cleared.
    /// </summary>
    public bool                     returnToDesktop;

    public GameObject               shareProgressionWindow;
    public GameObject               shareInputParent;
    public GameObject               shareName;
    public GameObject               shareNameInput;
    public GameObject               shareBPM;
    public GameObject               shareChords;
    public GameObject               shareNotesInput;
    public GameObject               shareButton;
    public GameObject               sharedParent;
    public GameObject               cantShareProgressionParent;
    private TouchScreenKeyboard     myKeyboard;
    bool                            keyboardOpen;
    string                          enteredProgressionName = "Shared Progression ";

    public ChordFile                sharedChordProgression;
    public string                   sharedChordProgressionSerialized;
    /// <summary>
    /// Set by CheckShareChordProgression when any chord in the progression is a custom library
    /// chord; while true the share input is hidden.
    /// </summary>
    public bool                     sharedProgressionHasCustomChords;

    // Use this for initialization
	public virtual void Start () 
    {
        // Each controller is found by tag, so a scene without one of these tags throws here before
        // the fetch starts.
        chordScript = (ChordController) GameObject.FindWithTag("Chords").GetComponent(typeof(ChordController));
        playerScript = (Player) GameObject.FindWithTag("PlayerParent").GetComponent(typeof(Player));
        tipsScript = (TipsController) GameObject.FindWithTag("Tips").GetComponent(typeof(TipsController));
        customizationsScript = (CustomizationsController) GameObject.FindWithTag("Customizations").GetComponent(typeof(CustomizationsController));

        // The key is deleted before GetPlayerPrefs runs, so a reset falls back to the one-day-ago
        // default.
        if (resetLastDownloadDateTimePlayerPref == true)
        {
            PlayerPrefs.DeleteKey("lastDownloadDateTime");
        }
        GetPlayerPrefs();

        sqlProgressionList = new List<SQLChordProgression>();
        // sqlProgressionList must exist before the fetch, because PopulateProgressions appends to
        // it rather than replacing it.
        StartCoroutine(ConnectToDB());
	}

    public virtual void Update()
    {
        // Re-enables the share button every frame while the download window is open and the shared
        // progression has a name, undoing a disable from InitializeShareProgressionWindow or
        // CheckForSharedProgressionName.
        if (loadProgressionWindow.activeSelf == true && sharedChordProgression.name != string.Empty)
        {
            Button thisButton = (Button) shareButton.GetComponent(typeof(Button));
            if (thisButton.interactable == false)
            {
                thisButton.interactable = true;
            }
        }
    }

    public virtual void GetPlayerPrefs()
    {
        // The literal "null" marks a missing key here; it is the value GetString returns when no
        // timestamp was saved.
        string lastDownloadDateTimeString = PlayerPrefs.GetString("lastDownloadDateTime", "null");

        if (lastDownloadDateTimeString != "null")
        {
            BinaryFormatter binaryFormatter = new BinaryFormatter();
            MemoryStream memoryStream = new MemoryStream(Convert.FromBase64String(lastDownloadDateTimeString));
            // Reads back the Base64 BinaryFormatter blob that ImportChordProgression writes.
            lastDownloadDateTime = (DateTime) binaryFormatter.Deserialize(memoryStream);
        }
        else
        {
            lastDownloadDateTime = DateTime.Now.AddDays(-1);
        }
    }

    public virtual IEnumerator ConnectToDB()
    {
        tableRowsData = new WWW ("http://progressions.example/getallprogressions.php");
        // Yielding the WWW suspends the coroutine until the request finishes, so text is complete
        // on the next line.
        yield return tableRowsData;
        tableRowsDataString = tableRowsData.text;

        tableRows = tableRowsDataString.Split(';');
        // Splitting an empty response yields one empty string, so an empty first row is treated as
        // no connection and nothing is parsed.
        if (tableRows[0] == string.Empty)
        {
            noConnection = true;
        }
        else
        {
            noConnection = false;
            PopulateProgressions();
            DeserializeProgressions();
        }
    }

    public virtual void AttempToReConnectToDB()
    {
        unableToConnectParent.SetActive(false);
        reconnectingParent.SetActive(true);
        StartCoroutine(ReConnectToDB());
    }

    /// <summary>
    /// Same fetch as ConnectToDB, but it also drives the reconnect UI, switching to either the
    /// failure or the success panel.
    /// </summary>
    public virtual IEnumerator ReConnectToDB()
    {
        float startTime = Time.time;
        tableRowsData = new WWW ("http://progressions.example/getallprogressions.php");

        yield return tableRowsData;
        tableRowsDataString = tableRowsData.text;
        tableRows = tableRowsDataString.Split(';');

        if (tableRows[0] == string.Empty)
        {
            noConnection = true;
        }
        else
        {
            noConnection = false;
        }

        if (noConnection == true)
        {
            // Keeps the reconnecting panel up for at least one second: a failure after 0.3 s waits
            // another 0.7 s before showing the unable-to-connect panel.
            float timeDifference = Time.time - startTime;
            if (timeDifference < 1.0f)
            {
                yield return new WaitForSeconds(1.0f-timeDifference);
            }
            unableToConnectParent.SetActive(true);
            reconnectingParent.SetActive(false);
        }
        else
        {
            reconnectingParent.SetActive(false);
            connectionSuccessfulParent.SetActive(true);
            PopulateProgressions();
            DeserializeProgressions();
        }
    }

    /// <summary>
    /// Returns the text after the first occurrence of index, cut at the next '|'. For data
    /// "ID:7|Name:Blues|" and index "Name:", the substring is "Blues|" and the result is "Blues";
    /// for the final field with no '|' after it, the rest of the row is returned.
    /// </summary>
    public virtual string GetDataValue(string data, string index)
    {
        string value = data.Substring(data.IndexOf(index)+index.Length);
        if (value.Contains("|"))
        {
            value = value.Remove(value.IndexOf("|"));
        }

        return value;
    }

    public virtual void PopulateProgressions()
    {
        SQLChordProgression progressionFile = null;

        // Each row is matched against every label in variableNames, so the field order inside a
        // row does not matter as long as each label appears once.
        foreach (string thisRow in tableRows)
        {
            // The comparison is by value, so any row whose text equals the last element is
            // skipped; a response ending in ';' leaves an empty last element.
            if (thisRow == tableRows[tableRows.Length-1])
            {
                continue;
            }
            if (thisRow != null)
            {
                progressionFile = new SQLChordProgression();

                for (int thisVariable = 0; thisVariable < variableNames.Length; thisVariable++)
                {
                    string tempVariableValue = null;
                    switch (thisVariable)
                    {
                        case 0:
                            tempVariableValue = GetDataValue(thisRow, variableNames[thisVariable]);
                            // Convert.ToInt32 throws on a non-numeric value, which stops parsing
                            // of the remaining rows.
                            progressionFile.progressionID = Convert.ToInt32(tempVariableValue);
                            break;

                        case 1:
                            tempVariableValue = GetDataValue(thisRow, variableNames[thisVariable]);
                            progressionFile.name = tempVariableValue;
                            break;

                        case 2:
                            tempVariableValue = GetDataValue(thisRow, variableNames[thisVariable]);
                            progressionFile.beatsPerMeasure = Convert.ToInt32(tempVariableValue);
                            break;

                        case 3:
                            tempVariableValue = GetDataValue(thisRow, variableNames[thisVariable]);
                            progressionFile.serializedProgression = tempVariableValue;
                            break;

                        case 4:
                            tempVariableValue = GetDataValue(thisRow, variableNames[thisVariable]);
                            progressionFile.notes = tempVariableValue;
                            break;

                        case 5:
                            tempVariableValue = GetDataValue(thisRow, variableNames[thisVariable]);
                            progressionFile.uploadedByID = tempVariableValue;
                            break;

                        case 6:
                            tempVariableValue = GetDataValue(thisRow, variableNames[thisVariable]);
                            // An empty date field gets a fixed fallback date, so every parsed row
                            // has an upload date for the list UI.
                            if (tempVariableValue != string.Empty)
                            {
                                progressionFile.uploadDate = Convert.ToDateTime(tempVariableValue);
                            }
                            else
                            {
                                progressionFile.uploadDate = new System.DateTime(2016, 11, 10);
                            }
                            break;
                    }
                }
                sqlProgressionList.Add(progressionFile);
            }
        }
    }

    /// <summary>
    /// Rebuilds chordProgressionList from scratch, skipping rows with no serialized data, so its
    /// indices can differ from those in sqlProgressionList.
    /// </summary>
    public virtual void DeserializeProgressions()
    {
        chordProgressionList = new List<ChordFile>();
        for (int thisProgressionFile = 0; thisProgressionFile < sqlProgressionList.Count; thisProgressionFile++)
        {
            string serializedProgression = sqlProgressionList[thisProgressionFile].serializedProgression;
            if (!string.IsNullOrEmpty(serializedProgression))
            {
                BinaryFormatter binaryFormatter = new BinaryFormatter();
                // The binder makes Deserialize throw for any type other than ChordFile, and that
                // exception propagates out of this method.
                binaryFormatter.Binder = new SharedProgressionBinder();
                MemoryStream memoryStream = new MemoryStream(Convert.FromBase64String(serializedProgression));
                chordProgressionList.Add(binaryFormatter.Deserialize(memoryStream) as ChordFile);
                // Notes and upload date come from the row's columns and overwrite those inside the
                // blob; the name and chords stay as deserialized.
                chordProgressionList[chordProgressionList.Count-1].notes = sqlProgressionList[thisProgressionFile].notes;
                chordProgressionList[chordProgressionList.Count-1].uploadDate = sqlProgressionList[thisProgressionFile].uploadDate;
            }
        }
    }

    /// <summary>
    /// index refers to chordProgressionList, which matches the row order set in
    /// UpdateSQLProgressionFileDisplay.
    /// </summary>
    public virtual void ImportChordProgression(int index)
    {
        // Free users are blocked until the interval has passed. With a 24-hour interval and a last
        // download at 10:00, an attempt at 20:00 the same day is blocked and one at 10:00 the next
        // day is allowed.
        if (playerScript.isProVersion == false && DateTime.Now < lastDownloadDateTime.AddHours(freeVersionDownloadInterval))
        {
            playerScript.DisplayUpgradeToPro(true);
            DisplayDownloadSQLProgressionWindow(false);
        }
        else
        {
            if (chordProgressionList.Count > 0)
            {
                // The deserialized ChordFile object itself is added, then selected as the last
                // entry of the player's list.
                chordScript.chordFileList.Add(chordProgressionList[index]);
                chordScript.ChooseProgressionFile(chordScript.chordFileList.Count-1);
                DisplayDownloadSQLProgressionWindow(false);
                chordScript.CloseChordProgressionEditor();

                // The timestamp is saved only after a real import, so blocked or empty attempts do
                // not restart the interval.
                lastDownloadDateTime = DateTime.Now;
                BinaryFormatter binaryFormatter = new BinaryFormatter();
                MemoryStream memoryStream = new MemoryStream();
                binaryFormatter.Serialize(memoryStream, lastDownloadDateTime);
                
                string lastDownloadDateTimeString = Convert.ToBase64String(memoryStream.GetBuffer());
                
                PlayerPrefs.SetString("lastDownloadDateTime", lastDownloadDateTimeString);
                PlayerPrefs.Save();
            }
        }
    }

    public virtual void SetReturnToDesktop(bool thisBool)
    {
        returnToDesktop = thisBool;
    }

    /// <summary>
    /// Hides the desktop, the menu and the menu button together.
    /// </summary>
    public virtual void DontDisplayDesktop()
    {
        playerScript.DisplayDesktop(false);
        playerScript.DisplayMenu(false);
        playerScript.DisplayMenuButton(false);
    }

    /// <summary>
    /// Showing the window always resets it to the unable-to-connect panel and hides the editor;
    /// hiding it brings the editor back.
    /// </summary>
    public virtual void DisplayNoConnectionWindow(bool shouldDisplay)
    {
        noConnectionParent.SetActive(shouldDisplay);
        if (shouldDisplay == true)
        {
            chordScript.DisplayChordProgressionEditor(false);

            unableToConnectParent.SetActive(true);
            reconnectingParent.SetActive(false);
            connectionSuccessfulParent.SetActive(false);
        }
        else
        {
            chordScript.DisplayChordProgressionEditor(true);
        }
    }

    /// <summary>
    /// When offline, the no-connection window opens whatever shouldDisplay asks for. Otherwise the
    /// editor is hidden in both cases, and the list is rebuilt only when opening.
    /// </summary>
    public virtual void DisplayDownloadSQLProgressionWindow(bool shouldDisplay)
    {
        if (noConnection == true)
        {
            DisplayNoConnectionWindow(true);
        }
        else
        {
            loadProgressionWindow.SetActive(shouldDisplay);
            chordScript.DisplayChordProgressionEditor(false);
            if (shouldDisplay == true)
            {
                StartCoroutine(UpdateSQLProgressionFileDisplay());
            }
        }
    }

    public virtual void CloseDownloadSQLProgressionWindow()
    {
        loadProgressionWindow.SetActive(false);
        // returnToDesktop chooses between closing the editor and showing it again, and is cleared
        // so the choice applies to this close only.
        if (returnToDesktop == true)
        {
            chordScript.CloseChordProgressionEditor();
        }
        else
        {
            chordScript.DisplayChordProgressionEditor(true);
        }
        returnToDesktop = false;
    }

    public virtual IEnumerator UpdateSQLProgressionFileDisplay()
    {
        // Old rows are destroyed first, so repeated opening does not stack duplicates under the
        // content parent.
        for (int thisPrefab = 0; thisPrefab < progressionFilePrefabs.Length; thisPrefab++)
        {
            Destroy(progressionFilePrefabs[thisPrefab]);
        }

        progressionFilePrefabs = new GameObject[chordProgressionList.Count];

        GameObject thisGameObject = null;
        Text thisText = null;
        Text thisBPMText = null;
        Text thisProgressionText = null;
        Text thisUploadDateText = null;
        Text thisNotesText = null;
        SQLProgressionFilePrefabController thisScript = null;

        for (int thisFile = 0; thisFile < chordProgressionList.Count; thisFile++)
        {
            thisGameObject = Instantiate(progressionFilePrefab);
            // Setting parent keeps world scale, so localScale is reset to 1 to make each row its
            // normal size.
            thisGameObject.transform.parent = progressionFileContentParent.transform;
            thisGameObject.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            progressionFilePrefabs[thisFile] = thisGameObject;
            
            thisScript = (SQLProgressionFilePrefabController) thisGameObject.GetComponent(typeof(SQLProgressionFilePrefabController));
            
            // The row is given its position in chordProgressionList, the index that later reaches
            // ImportChordProgression.
            StartCoroutine(thisScript.SetIndex(thisFile));

            thisText = (Text) thisScript.nameObject.GetComponentInChildren(typeof(Text));
            thisText.text = chordProgressionList[thisFile].name;

            thisBPMText = (Text) thisScript.bpmObject.GetComponentInChildren(typeof(Text));
            thisBPMText.text = string.Empty+chordProgressionList[thisFile].beatsPerMeasure;

            string returnedProgressionText = PopulateSQLProgressionString(thisFile);
            thisProgressionText = (Text) thisScript.progressionObject.GetComponent(typeof(Text));
            thisProgressionText.text = returnedProgressionText;

            thisUploadDateText = (Text) thisScript.uploadDateObject.GetComponent(typeof(Text));
            thisUploadDateText.text = chordProgressionList[thisFile].uploadDate.ToShortDateString();

            thisNotesText = (Text) thisScript.notesObject.GetComponent(typeof(Text));
            thisNotesText.text = chordProgressionList[thisFile].notes;
        }

        // Each row takes 60.5 units, less 10 overall: 3 rows give 171.5, and anything at or below
        // the minimum height is raised to it.
        float thisHeight = ((60.5f)*progressionFilePrefabs.Length)-10.0f;
        if (thisHeight <= progressionFileContentParentMinHeight)
        {
            thisHeight = progressionFileContentParentMinHeight;
        }

        RectTransform thisRectTransform = (RectTransform) progressionFileContentParent.GetComponent(typeof(RectTransform));
        thisRectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, thisHeight);

        // The scrollbar is set only after the frame ends, so the new content height is already
        // applied when its value changes.
        yield return new WaitForEndOfFrame(); 

        Scrollbar thisScrollbar = (Scrollbar) progressionFileScrollbar.GetComponent(typeof(Scrollbar));
        thisScrollbar.value = 1.0f;
    }

    /// <summary>
    /// Builds a comma-separated list of chord names for one downloaded progression. Entries equal
    /// to 99 are skipped, and every other entry adds the name of each library chord with the same
    /// index, so chords {4, 99, 7} give "A, B" when those indexes name A and B.
    /// </summary>
    public virtual string PopulateSQLProgressionString(int thisFile)
    {
        List<string> stringList = new List<string>();

        string thisString = string.Empty;

        for (int thisChordInProgression = 0; thisChordInProgression < chordProgressionList[thisFile].chords.Length; thisChordInProgression++)
        {
            if (chordProgressionList[thisFile].chords[thisChordInProgression] != 99)
            {
                for (int thisLibraryChord = 0; thisLibraryChord < chordScript.ChordsList.Count; thisLibraryChord++)
                {
                    if (chordProgressionList[thisFile].chords[thisChordInProgression] == chordScript.ChordsList[thisLibraryChord].index)
                    {
                        stringList.Add(chordScript.ChordsList[thisLibraryChord].name);
                    }
                }
            }
        }

        for (int thisChord = 0; thisChord < stringList.Count; thisChord++)
        {
            if (thisChord == 0)
            {
                thisString = stringList[thisChord];
            }
            else
            {
                thisString = thisString+", "+stringList[thisChord];
            }
        }

        return thisString;
    }

    /// <summary>
    /// Hides the list and refresh button while loading, and clears sqlProgressionList so the new
    /// fetch does not append to old rows.
    /// </summary>
    public virtual void RefreshSQLConnection()
    {
        progressionFileContentParent.SetActive(false);
        refreshLoadingText.SetActive(true);
        refreshButton.SetActive(false);

        sqlProgressionList = new List<SQLChordProgression>();
        StartCoroutine(ConnectToDBUpdateSQLProgressionDisplay());
    }

    public virtual IEnumerator ConnectToDBUpdateSQLProgressionDisplay()
    {
        // Yielding the nested coroutine waits until ConnectToDB has fetched and parsed before the
        // UI is restored.
        yield return StartCoroutine(ConnectToDB());

        progressionFileContentParent.SetActive(true);
        refreshLoadingText.SetActive(false);
        refreshButton.SetActive(true);

        // A failed refresh closes the list window and opens the no-connection window instead.
        if (noConnection == true)
        {
            loadProgressionWindow.SetActive(false);
            DisplayNoConnectionWindow(true);
        }
        else
        {
            StartCoroutine(UpdateSQLProgressionFileDisplay());
        }
    }

    public virtual void DisplayShareProgressionWindow(bool shouldDisplay)
    {
        if (noConnection == true)
        {
            DisplayNoConnectionWindow(true);
        }
        else
        {
            shareProgressionWindow.SetActive(shouldDisplay);
            if (shouldDisplay == true)
            {
                chordScript.DisplayChordProgressionEditor(false);
                InitializeShareProgressionWindow();
            }
            else
            {
                chordScript.DisplayChordProgressionEditor(true);
            }
        }
    }

    /// <summary>
    /// Copies the editor's measure chords and the player's beats per measure into
    /// sharedChordProgression, then either blocks sharing or fills the share form.
    /// </summary>
    public virtual void InitializeShareProgressionWindow()
    {
        shareInputParent.SetActive(true);
        sharedParent.SetActive(false);

        sharedChordProgression.chords = new int[chordScript.measureChords.Length];
        for (int thisMeasure = 0; thisMeasure < chordScript.measureChords.Length; thisMeasure++)
        {
            sharedChordProgression.chords[thisMeasure] = chordScript.measureChords[thisMeasure].index;
        }
        sharedChordProgression.beatsPerMeasure = playerScript.beatsPerMeasure;
        // "Autosave" is not taken as a name, so a progression still under that name keeps its
        // previous shared name at this point.
        if (chordScript.loadedText != "Autosave")
        {
            sharedChordProgression.name = chordScript.loadedText;
        }

        // The flag must be cleared before the check, because CheckShareChordProgression only ever
        // sets it to true.
        sharedProgressionHasCustomChords = false;
        string sharedChordsText = CheckShareChordProgression();

        if (sharedProgressionHasCustomChords == true)
        {
            cantShareProgressionParent.SetActive(true);
            shareInputParent.SetActive(false);
        }
        else
        {
            cantShareProgressionParent.SetActive(false);
            Text thisText = null;
            InputField thisInputField = null;

            sharedChordProgression.name = chordScript.loadedText;
            // In this branch the name is taken again from the editor, and "Autosave" becomes empty
            // so the player must type a name.
            if (sharedChordProgression.name == "Autosave")
            {
                sharedChordProgression.name = string.Empty;
            }
            
            Button thisButton = (Button) shareButton.GetComponent(typeof(Button));
            shareNameInput.SetActive(true);
            if (sharedChordProgression.name == string.Empty)
            {
                // With no name, sharing is disabled, and entry 22 of the tip list gets its viewed
                // value reset to 0.
                thisButton.interactable = false;
                tipsScript.tipList[22].viewed = 0;
            }
            else
            {
                thisButton.interactable = true;
                thisInputField = (InputField) shareNameInput.GetComponent(typeof(InputField));
                thisInputField.text = sharedChordProgression.name;
            }

            thisText = (Text) shareBPM.GetComponent(typeof(Text));
            thisText.text = string.Empty+sharedChordProgression.beatsPerMeasure;

            thisText = (Text) shareChords.GetComponent(typeof(Text));
            thisText.text = sharedChordsText;

            sharedChordProgression.notes = chordScript.currentNotes;
            thisInputField = (InputField) shareNotesInput.GetComponent(typeof(InputField));
            thisInputField.text = sharedChordProgression.notes;
        }
    }

    /// <summary>
    /// Same name-building as PopulateSQLProgressionString, run on the shared progression. At the
    /// first custom chord found, it sets sharedProgressionHasCustomChords and returns an empty
    /// string.
    /// </summary>
    public virtual string CheckShareChordProgression()
    {
        List<string> stringList = new List<string>();

        string thisString = string.Empty;

        for (int thisChordInProgression = 0; thisChordInProgression < sharedChordProgression.chords.Length; thisChordInProgression++)
        {
            if (sharedChordProgression.chords[thisChordInProgression] != 99)
            {
                for (int thisLibraryChord = 0; thisLibraryChord < chordScript.ChordsList.Count; thisLibraryChord++)
                {
                    if (sharedChordProgression.chords[thisChordInProgression] == chordScript.ChordsList[thisLibraryChord].index)
                    {
                        if (chordScript.ChordsList[thisLibraryChord].isCustom == true)
                        {
                            sharedProgressionHasCustomChords = true;
                            return thisString;
                        }
                        stringList.Add(chordScript.ChordsList[thisLibraryChord].name);
                    }
                }
            }
        }

        for (int thisChord = 0; thisChord < stringList.Count; thisChord++)
        {
            if (thisChord == 0)
            {
                thisString = stringList[thisChord];
            }
            else
            {
                thisString = thisString+", "+stringList[thisChord];
            }
        }

        return thisString;
    }

    /// <summary>
    /// Enables sharing only while the name field is non-empty, and writes the name to both the
    /// shared progression and the editor. Clearing the field disables the button but keeps the last
    /// name.
    /// </summary>
    public virtual void CheckForSharedProgressionName()
    {
        InputField nameInput = (InputField) shareNameInput.GetComponent(typeof(InputField));
        Button thisButton = (Button) shareButton.GetComponent(typeof(Button));
        if (nameInput.text != string.Empty)
        {
            thisButton.interactable = true;
            sharedChordProgression.name = nameInput.text;
            chordScript.loadedText = nameInput.text;
        }
        else
        {
            thisButton.interactable = false;
        }
    }

    /// <summary>
    /// The shared notes always follow the field, but the editor's notes change only for non-empty
    /// text, so clearing the field leaves them as they were.
    /// </summary>
    public virtual void UpdateSharedNotes()
    {
        InputField notesInput = (InputField) shareNotesInput.GetComponent(typeof(InputField));
        sharedChordProgression.notes = notesInput.text;
        if (notesInput.text != string.Empty)
        {
            chordScript.currentNotes = notesInput.text;
        }
    }

    /// <summary>
    /// Runs only after a successful upload; it swaps the form for the confirmation and unlocks
    /// background image 3.
    /// </summary>
    public virtual void DisplaySharedMessage()
    {
        shareInputParent.SetActive(false);
        sharedParent.SetActive(true);
        customizationsScript.UnlockBackgroundImage(3);
    }

    /// <summary>
    /// Serializes with BinaryFormatter to Base64, the format DeserializeProgressions decodes on
    /// download, and uploads with the device's unique identifier as the uploader ID.
    /// </summary>
    public virtual void ShareProgression()
    {
        BinaryFormatter binaryFormatter = new BinaryFormatter();
        MemoryStream memoryStream = new MemoryStream();
        binaryFormatter.Serialize(memoryStream, sharedChordProgression);

        sharedChordProgressionSerialized = Convert.ToBase64String(memoryStream.GetBuffer());

        StartCoroutine(InsertProgressionIntoSQL(sharedChordProgression.name, sharedChordProgression.beatsPerMeasure, sharedChordProgressionSerialized, sharedChordProgression.notes, SystemInfo.deviceUniqueIdentifier, DateTime.Now));
    }

    public virtual IEnumerator InsertProgressionIntoSQL(string name, int bpm, string serializedProgression, string notes, string uploadedByID, DateTime uploadDate)
    {
        // The form posts name, beats per measure, serialized data, notes and uploader ID.
        WWWForm form = new WWWForm();
        form.AddField("namePost", name);
        form.AddField("bpmPost", bpm);
        form.AddField("serializedProgressionPost", serializedProgression);
        form.AddField("notesPost", notes);
        form.AddField("uploadedByIDPost", uploadedByID);

        WWW progressionUpload = new WWW("http://progressions.example/insertchordprogression.php", form);
        yield return progressionUpload;
        // The confirmation appears only when the request reports no error; on failure the share
        // form stays open with no message.
        if (string.IsNullOrEmpty(progressionUpload.error))
        {
            DisplaySharedMessage();
        }
    }

    public virtual void Main(){}
}

// Shared progressions come from other players: a row may hold a ChordFile and nothing else.
public class SharedProgressionBinder : System.Runtime.Serialization.SerializationBinder
{
    public override Type BindToType(string assemblyName, string typeName)
    {
        // Only the type name is compared and assemblyName is ignored; any other name throws, which
        // ends the Deserialize call that asked for it.
        if (typeName != typeof(ChordFile).FullName)
        {
            throw new System.Runtime.Serialization.SerializationException("A shared progression may not hold " + typeName);
        }
        return typeof(ChordFile);
    }
}
