/*
 * Shows tip windows one at a time, matched to whichever panel is open, and keeps in PlayerPrefs
 * which tips were seen. Each frame, Update derives tipState from the player and from panels of the
 * chord, drum and SQL controllers, and hides any open tip when that state changes. It then either
 * closes the open tip on timeout or touch, or, after tipDelay, asks CheckForNonviewedTip for the
 * next unseen tip of that state. Viewed flags are saved by list position, so tipList order must
 * stay fixed between runs.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

[Serializable]
public class TipsController : MonoBehaviour {

	Player playerScript;
	ChordController chordScript;
	DrumsController drumScript;
	SQLControllerJava sqlScript;
	
	public bool showTips;
	public GameObject tipToggleParent;
	public bool resetTips;
	public List<Tip> tipList;
	public int tipState;
	int currentTipIndex;
	public bool showingTip;
	public float tipDelay;
	float lastTipTime;
	public float tipDuration;
	public GameObject[] noTipsWindows;

	// Use this for initialization
	public virtual void Start () {
		playerScript = (Player) GameObject.FindWithTag("PlayerParent").GetComponent(typeof(Player));
		chordScript = (ChordController) GameObject.FindWithTag("Chords").GetComponent(typeof(ChordController));
		drumScript = (DrumsController) GameObject.FindWithTag("Drums").GetComponent(typeof(DrumsController));
		sqlScript = (SQLControllerJava) GameObject.FindWithTag("SQLController").GetComponent(typeof(SQLControllerJava));
		int tipsBool = PlayerPrefs.GetInt("showTips", 1);
		if (tipsBool == 1)
		{ showTips = true;
		}
		else
		{ showTips = false;
		}
		LoadTipsViewed();
		lastTipTime = Time.time;
	}
	// Update is called once per frame
	public virtual void Update () {
		if (showTips)
		{
			// Later checks override earlier ones, so the last active panel in this order sets the
			// state; an active noTipsWindows entry gives 99, which no other check here produces.
			int lastState = tipState;
			if (playerScript.isPlaying)
			{ tipState = 1;
			}
			else
			{ tipState = 0;
			}
			if (chordScript.chordProgressionEditorParent.activeSelf)
			{ tipState = 2;
			}
			if (chordScript.chordLibraryParent.activeSelf)
			{ tipState = 3;
			}
			if (chordScript.chordEditorParent.activeSelf)
			{ tipState = 4;
			}
			if (chordScript.strumEditorParent.activeSelf)
			{ tipState = 5;
			}
			if (drumScript.editorParent.activeSelf)
			{ tipState = 6;
			}
			if (drumScript.libraryParent.activeSelf)
			{ tipState = 7;
			}
			if (sqlScript.shareProgressionWindow.activeSelf)
			{ tipState = 8;
			}
			for ( int i = 0; i < noTipsWindows.Length; ++i ){
				if (noTipsWindows[i].activeSelf)
				{ tipState = 99;
				}
			}
			// A state change restarts the timer, so a tip for the new panel waits a full tipDelay.
			if (tipState != lastState)
			{ if (showingTip)
				{ tipList[currentTipIndex].windowObject.SetActive(false);
					showingTip = false;
				}
				lastTipTime = Time.time;
			}
			if (showingTip)
			{ //-check to see if tipDuration has passed (or if a touch was recorded and hide window, then set viewed to true
				if (Time.time >= lastTipTime + tipDuration)
				{ //-hide show tip window
					tipList[currentTipIndex].windowObject.SetActive(false);
					lastTipTime = Time.time;
					showingTip = false;
					tipList[currentTipIndex].viewed = 1;
				}
				// A touch ending more than 0.2 s after the tip opened closes it and marks it
				// viewed; touches ending sooner are ignored.
				if (Input.touchCount > 0)
				{ if (Input.touches[0].phase == TouchPhase.Ended)
					{ if (Time.time > lastTipTime + 0.2f)
						{ tipList[currentTipIndex].windowObject.SetActive(false);
							lastTipTime = Time.time;
							showingTip = false;
							tipList[currentTipIndex].viewed = 1;
						}
					}
				}
			}
			else
			{ //-check to see if the last delay passed, then look for tips that need to be shown for current tipState
				{ //-first, check to see if all the tips have already been displayed, and skip if so
					// Once a state is flagged, Update returns here every frame and never scans
					// tipList for that state again.
					int alreadyViewed = PlayerPrefs.GetInt("AllTipsViewedForState" + tipState, 0);
					if (alreadyViewed != 0)
					{ //if so, do nothing
						return;
					}
				}
				if (Time.time >= lastTipTime + tipDelay)
				{ CheckForNonviewedTip(tipState);
				}
			}
		}
	}
	/// <summary>
	/// Opens the first unseen tip of this state in list order and restarts the timer so tipDuration
	/// counts from now. If none matches, including a state with no tips in tipList, the state is
	/// flagged as fully viewed.
	/// </summary>
	public virtual void CheckForNonviewedTip ( int thisState  ){
		for ( int i = 0; i < tipList.Count; ++i ){
			if (tipList[i].state == thisState)
			{ if (tipList[i].viewed == 0)
				{ //-setup and show tip
					currentTipIndex = i;
					lastTipTime = Time.time;
					showingTip = true;
					tipList[i].windowObject.SetActive(true);
					return;
				}
			}
		}
		//-no tips found for current state
		lastTipTime = Time.time;
		PlayerPrefs.SetInt("AllTipsViewedForState" + thisState, 1);
		CheckForAllTipsViewed();
	}
	public virtual void CheckForAllTipsViewed (){
		int tipViewed;
		int viewedStatesCounter = 0;
		// Only states 0 to 7 are counted, and 7 or 8 flagged turns tips off; for example, states 0
		// to 6 flagged gives 7, so tips stop even if state 7 is not.
		for ( int i = 0; i < 8; ++i ){
			tipViewed = PlayerPrefs.GetInt("AllTipsViewedForState" + i, 0);
			if (tipViewed == 1)
			{ ++viewedStatesCounter;
			}
		}
		if (viewedStatesCounter > 6)
		{ //-turn off tips
			showTips = false;
			PlayerPrefs.SetInt("showTips", 0);
		}
	}
	public virtual void UpdateTipToggleInPreferences (){
		Toggle tog = (Toggle) tipToggleParent.GetComponent(typeof(Toggle));
		if (showTips)
		{ tog.isOn = true;
		}
		else
		{ tog.isOn = false;
		}
	}
	/// <summary>
	/// Copies the toggle into showTips and stores it; UpdateTipToggleInPreferences pushes showTips
	/// the other way, into the toggle.
	/// </summary>
	public virtual void UpdateTipToggle (){
		Toggle tog = (Toggle) tipToggleParent.GetComponent(typeof(Toggle));
		if (tog.isOn)
		{ PlayerPrefs.SetInt("showTips", 1);
			PlayerPrefs.SetInt("tipToggle", 1);
			showTips = true;
		}
		else
		{ PlayerPrefs.SetInt("showTips", 0);
			PlayerPrefs.SetInt("tipToggle", 0);
			showTips = false;
		}
	}
	/// <summary>
	/// Clears viewed and state flags, saves, re-enables tips and calls the player's
	/// DisplayPreferences(false).
	/// </summary>
	public virtual void ResetTips (){
		for ( int i = 0; i < tipList.Count; ++i ){
			tipList[i].viewed = 0;
		}
		// States 0 to 8 are cleared.
		for ( int j = 0; j < 9; ++j ){
			PlayerPrefs.SetInt("AllTipsViewedForState" + j, 0);
		}
		SaveTipsViewed();
		showTips = true;
		playerScript.DisplayPreferences(false);
	}
	public virtual void SaveTipsViewed (){
		for ( int i = 0; i < tipList.Count; ++i ){
			PlayerPrefs.SetInt("TipViewed" + i, tipList[i].viewed);
		}
		PlayerPrefs.Save();
	}
	/// <summary>
	/// With resetTips set, only state flags 0 to 7 are cleared and viewed flags keep their
	/// inspector values; otherwise each tip reads TipViewed plus its index, defaulting to 0.
	/// </summary>
	public virtual void LoadTipsViewed (){
		if (resetTips)
		{ for ( int i = 0; i < 8; ++i ){
				PlayerPrefs.SetInt("AllTipsViewedForState" + i, 0);
			}
		}
		else
		{ for ( int i = 0; i < tipList.Count; ++i ){
				tipList[i].viewed = PlayerPrefs.GetInt("TipViewed" + i, 0);
			}
		}
	}
	public virtual void OnApplicationPause (){
		// Pauses in the first second are ignored.
		if (Time.time > 1.0f)
		{ SaveTipsViewed();
			int tipsBool = 0;
			if (showTips)
			{ tipsBool = 1;
			}
			PlayerPrefs.SetInt("showTips", tipsBool);
		}
	}
	public virtual void OnApplicationQuit (){
		SaveTipsViewed();
		int tipsBool = 0;
		if (showTips)
		{ tipsBool = 1;
		}
		PlayerPrefs.SetInt("showTips", tipsBool);
	}
}
