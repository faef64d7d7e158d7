/*
 * Forwards this button's string and fret numbers to the tagged ChordController when a fretboard
 * position is chosen.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChordEditorButtonController : MonoBehaviour {
	
	public int myString;
	public int myFret;
	private ChordController chordScript;

	public void Awake () {
		chordScript = GameObject.FindWithTag ("Chords").GetComponent ("ChordController") as ChordController;
	}

	public void ChoosePosition () {
		chordScript.ChoosePosition (myString, myFret);
	}
}
