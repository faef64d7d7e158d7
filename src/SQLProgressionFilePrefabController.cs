/*
 * Holds the display objects of one listed progression entry and passes the entry's index to the
 * download button among its children.
 */
using System;
using UnityEngine;
using System.Collections;

[Serializable]
public class SQLProgressionFilePrefabController : MonoBehaviour {

	public GameObject nameObject;
	public GameObject bpmObject;
	public GameObject progressionObject;
	public GameObject uploadDateObject;
	public GameObject notesObject;
	public GameObject downloadObject;
	SQLProgressionDownloadButton downloadScript;

	// Use this for initialization
	public virtual void Start () {
		// SetIndex writes into this component, so it needs this lookup to have run first.
		downloadScript = (SQLProgressionDownloadButton) gameObject.GetComponentInChildren(typeof(SQLProgressionDownloadButton));
	}

	public virtual IEnumerator SetIndex( int index ){
		yield return new WaitForEndOfFrame();
		downloadScript.fileIndex = index;
	}
}
