/*
 * Button handler that asks ChordController to delete the last measure.
 */
using UnityEngine;

public class DeleteMeasureController : MonoBehaviour
{	
	private ChordController chordScript;
	
	public void Awake()
	{
		chordScript = GameObject.FindWithTag ("Chords").GetComponent ("ChordController") as ChordController;
	}
	
	public void DeleteMeasure () {
		chordScript.DeleteLastMeasure ();
	}
}
