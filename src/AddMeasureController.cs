using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[System.Serializable]
public class AddMeasureController : MonoBehaviour{

	/// <summary>
	/// Looked up in Awake, so an object tagged "Chords" carrying a ChordController must exist when
	/// this loads, or Awake throws.
	/// </summary>
	private ChordController chordScript;	//reference to the ChordController

	//called on load
	public virtual void Awake (){

		//gets the ChordController
		chordScript = (ChordController)GameObject.FindWithTag ("Chords").GetComponent (typeof(ChordController));
	}

	//calls the "Add Measure" function from the ChordController
	public virtual void AddMeasure (){

		//adds a measure
		chordScript.AddMeasure ();
	}
}
