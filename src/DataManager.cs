using System;
using UnityEngine;

//serializable strum file
[System.Serializable]
public class StrumFile{

	public string name;	//the file name
	/// <summary>
	/// A pattern always starts with 16 slots.
	/// </summary>
	public int[] strumPattern;	//array of the strum pattern

	//called on load
	public StrumFile (){

		//creates the array of strums
		strumPattern = new int[16];
	}
}

//serializable chord struct
[System.Serializable]
public class Chord{

	public string name;	//chord name
	public int index;	//the chord's index, used by the UI
	public int type;	//chord type (major, dom7th, etc.)
	public string[] keys;	//array of the keys
	public int[] fretIndexes;	//array of the fret indexes
	public Sprite graphic;	//the mini chord graphic

	public bool isCustom;	//whether or not the chord is custom
	public bool showName;	//should the chord name be shown on the "play" screen?

	/// <summary>
	/// Not saved, so it reads false after every load.
	/// </summary>
	[System.NonSerialized]
	public bool wasAdded;	//has the chord been added to the player's chord selector?

	//called on load
	public Chord (){

	}
}

[System.Serializable]
public class CustomChordSave{

	//chord name
	public string name;	

	//chord type (major, dom7th, etc.)
	public int type;	

	//array of the keys
	public string[] keys;	

	//array of the fret indexes
	public int[] fretIndexes;	

	//called on load
	public CustomChordSave(){
	
	}
}


[System.Serializable]
public class ChordFile{

	public string name;	//the name of this file
	/// <summary>
	/// A file always starts with 32 chord slots.
	/// </summary>
	public int[] chords;	//the set of chords in this file
	public int beatsPerMeasure;	//the beats per measure
	public string notes;	//the comments left on the chord
	/// <summary>
	/// DateTime is not serialized by Unity's serializer.
	/// </summary>
	public DateTime uploadDate;	//when it was uploaded

	//called on load
	public ChordFile (){

		//initializes the set of chords
		chords = new int[32];
	}
}
