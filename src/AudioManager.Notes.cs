/*
 * Plays a note over two frames: PlayNote stores the string and fret indices and sets playState to
 * 1, then Update loads the clip and pitch, and plays it on the next frame.
 */
using UnityEngine;

public partial class AudioManager : MonoBehaviour {
	

	public AudioSource[] audioSources;
	
	public int openIndex;
	public int fretIndex;
	
	/// <summary>
	/// 0 means idle, 1 means the clip and pitch are still to be set, and 2 means playback is
	/// pending.
	/// </summary>
	private int playState;
		
	void Update() {
		
		if(playState == 1)
		{
			GetComponent<AudioSource>().clip = openNotes[openIndex];
			GetComponent<AudioSource>().pitch = fretMods[fretIndex];	
			playState = 2;
		}
		else if(playState == 2)
		{
			GetComponent<AudioSource>().Play();
			playState = 0;
		}
		
	}
	
	public void SetString(int thisString)
	{
		openIndex = thisString;
	}
	
	public void SetFret(int thisFret)
	{
		fretIndex = thisFret;
	}
	
	public void PlayNote(int thisString, int thisFret)
	{
		SetString(thisString);
		SetFret(thisFret);
		playState = 1;
	}

	public void PlayNoteScheduled(int thisString, int thisFret, double timeToPlay)
	{
		SetString(thisString);
		SetFret(thisFret);
		playState = 1;
	}
	
}
