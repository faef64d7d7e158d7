/*
 * Chord progression beat button that forwards its beat index to ChordController to pick a new
 * chord for that beat.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChordProgressionButtonController : MonoBehaviour {	
	
	public int chordBeatIndex;
	private ChordController chordScript;

	public void Awake () {
		chordScript = GameObject.FindWithTag ("Chords").GetComponent ("ChordController") as ChordController;
	}

	public void ChooseNewChord () {
		chordScript.ChooseNewChord (chordBeatIndex);
	}
}
