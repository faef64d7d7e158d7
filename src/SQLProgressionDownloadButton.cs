/*
 * Forwards this button's fileIndex to the SQLControllerJava on the object tagged SQLController,
 * which imports the chord progression at that index.
 */
using System;
using UnityEngine;

[Serializable]
public class SQLProgressionDownloadButton : MonoBehaviour {

	public int fileIndex;
	SQLControllerJava sqlScript;

	// Use this for initialization
	public virtual void Awake () {
		sqlScript = (SQLControllerJava) GameObject.FindWithTag("SQLController").GetComponent(typeof(SQLControllerJava));
	}
	
	public virtual void ChooseProgressionFile(){
		sqlScript.ImportChordProgression(fileIndex);
	}
}
