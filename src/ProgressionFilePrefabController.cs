/*
 * Forwards choose and delete requests for one progression file entry, identified by fileIndex, to
 * the ChordController on the object tagged Chords.
 */
using UnityEngine;

[System.Serializable]
public class ProgressionFilePrefabController : MonoBehaviour {
	
	public int fileIndex;
	
	private ChordController chordScript;
	
	public virtual void Awake () {
		// Fails with a null reference if no object carries the Chords tag.
		chordScript = GameObject.FindWithTag("Chords").GetComponent<ChordController>();
	}
	
	public virtual void ChooseProgressionFile () {
		chordScript.ChooseProgressionFile(fileIndex); 
	}
	
	public virtual void DeleteProgressionFile () {
		chordScript.DeleteProgressionFile(fileIndex);
	}
	
	public virtual void Main () {
	}
	
}
