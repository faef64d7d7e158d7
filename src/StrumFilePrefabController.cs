/*
 * Relays one strum file entry's choose and delete actions, with its fileIndex, to the
 * ChordController on the object tagged Chords.
 */
using System;
using UnityEngine;

[Serializable]
public class StrumFilePrefabController : MonoBehaviour {

	public int fileIndex;
	ChordController chordScript;

	// Use this for initialization
	public virtual void Awake () {
		chordScript = (ChordController) GameObject.FindWithTag("Chords").GetComponent(typeof(ChordController));
	}
	
	public virtual void ChooseStrumFile(){
		chordScript.ChooseStrumFile(fileIndex);
	}
	public virtual void DeleteStrumFile(){
		chordScript.DeleteStrumFile(fileIndex);
	}
}
