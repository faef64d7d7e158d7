/*
 * Button handler that opens the chord progression editor through the ChordController found by the
 * "Chords" tag.
 */
using UnityEngine;
using UnityEngine.UI;

public class CurrentProgressionChordController : MonoBehaviour {	
	
	private ChordController chordScript;
	
	// Use this for initialization
	public void Awake () {
		chordScript = GameObject.FindWithTag ("Chords").GetComponent ("ChordController") as ChordController;
	}

	public void DisplayChordProgressionEditor () {
		chordScript.DisplayChordProgressionEditor (true);
	}
}
