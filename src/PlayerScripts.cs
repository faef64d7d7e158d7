/*
 * Serializable data types for drum sounds and drum files, each file holding a sixteen-step integer
 * sequence.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class DrumSound {
	
	public string name;
	public string shortName;
	public AudioClip clip;
	public string style;
	public string wordStyle;
	public Color color;
}

[System.Serializable]
public class DrumFile {
	public string name;
	public int[] sequence;

	public DrumFile(){
		// Every new DrumFile starts with sixteen steps, all zero.
		sequence = new int[16];
	}
}
