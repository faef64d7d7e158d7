/*
 * Serializable record for one stored chord progression: identifier, name, beats per measure,
 * serialized chord data, notes and uploader details.
 */
using System;
using UnityEngine;

[System.Serializable]
public class SQLChordProgression {
	
	public int progressionID;
	
	public string name;
	
	public int beatsPerMeasure;
	
	public string serializedProgression;
	
	public string notes;
	
	public string uploadedByID;
	
	public DateTime uploadDate;
}
