/*
 * Library chord button that passes its chordIndex to ChordController to choose, edit or delete
 * that chord, hiding the edit button for indices above 999.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChordLibraryButtonController : MonoBehaviour {	
	
	public int chordIndex;
	private ChordController chordScript;
	public GameObject editButton;
	private bool checkedForEditButtonDisplay = false;
	private float awakeTime;
	public GameObject deleteButton;

	// Use this for initialization
	public void Awake () {
		chordScript = GameObject.FindWithTag ("Chords").GetComponent ("ChordController") as ChordController;
		
		// Records when the button woke so Update can wait a moment before checking chordIndex.
		awakeTime = Time.time;
	}

	public void Update () {

		// Runs once, 0.1 seconds after Awake, so a chordIndex assigned after instantiation is the
		// one checked; indices above 999 lose the edit button.
		if (!checkedForEditButtonDisplay) {
			if (Time.time >= awakeTime + 0.1f) {
				if (chordIndex > 999) {
					editButton.SetActive(false);
				}
				
				checkedForEditButtonDisplay = true;
			}
		}
	}

	public void ChooseChord () {		
		chordScript.ChooseChord(chordIndex);
	}

	public void EditChord () {
		chordScript.EditChordFromLibrary(chordIndex);
	}

	public void DeleteChord () {	
		chordScript.DeleteChordFromLibrary(chordIndex);
	}
}
