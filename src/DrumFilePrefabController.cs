/*
 * Drum file list button that passes its fileIndex to DrumsController to choose or delete that
 * file.
 */
using UnityEngine;
using UnityEngine.UI;

public class DrumFilePrefabController : MonoBehaviour {	
	
	public int fileIndex;
	private DrumsController drumScript;

	// Use this for initialization
	public void Awake () {
		// Found through the "Drums" tag; that object must carry a DrumsController for the calls
		// below.
		drumScript = GameObject.FindWithTag ("Drums").GetComponent ("DrumsController") as DrumsController;
	}

	public void ChooseDrumFile () {
		drumScript.ChooseDrumFile (fileIndex);
	}

	public void DeleteDrumFile () {	
		drumScript.DeleteDrumFile (fileIndex);
	}
}
