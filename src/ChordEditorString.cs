using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[System.Serializable]
public class ChordEditorString{

	/// <summary>
	/// Selects which open-note clip this string uses.
	/// </summary>
	public int openNoteIndex;	//the index of the open note this string plays

	public GameObject[] fretButtons;	//the fret buttons
	/// <summary>
	/// Shown when the string is left unplayed.
	/// </summary>
	public GameObject muteLabel;	//the "X", indicating this string is muted
}
