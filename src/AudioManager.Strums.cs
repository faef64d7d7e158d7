using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[System.Serializable]
public class StrumSource{

	public AudioSource[] sources;	//an array of audiosources, used to play back one strum
}

[System.Serializable]
public partial class AudioManager : MonoBehaviour {

	/// <summary>
	/// Set in Start; a ScheduleStrum call before Start runs would fail on the missing Player.
	/// </summary>
	private Player playerScript;	//the player script, used to determine the individual strum time offset on each string

	public StrumSource[] strumSources;	//the array of "strums", each containing a bunch of audiosources

	public AudioClip[] openNotes;	//an array of the open note audioclips	
	public float[] fretMods;	//the pitch modifiers for each fret

	/// <summary>
	/// Strums rotate through strumSources so a new strum does not cut off the sources still ringing
	/// from the previous one.
	/// </summary>
	public int strumIndex;	//the current strum being played

	/// <summary>
	/// Cycle: a mute strum sets 1, the next call moves it to 2, and the call after that returns it
	/// to 0.
	/// </summary>
	private int muteStrings;	//used to determine whether or not to halt strumming until the beat is back

	public float chordVolume = 1f;	//the master volume for chords

	public float upStrumVolumeMod;	//the volume modifier for upstrums

	/// <summary>
	/// Per-string delay is strumSpeedModifier * (180 - bpm). For example, 0.001 at 120 bpm gives
	/// 0.06 s. At 180 bpm there is no stagger, and above 180 the delay goes negative.
	/// </summary>
	public float strumSpeedModifier;	//the amount each individual strum is offset by


	//called on load
	public virtual void Start (){

		//gets the player
		playerScript = (Player)GameObject.FindWithTag ("PlayerParent").GetComponent (typeof(Player));

		audioSources = new AudioSource[6];
	}


	//initiates a strum
	public virtual void ScheduleStrum ( int thisStrumType , int[] thisFretList , double thisTimeToPlay  ){

		//if muting, set back to zero
		if (muteStrings == 2) {

			muteStrings = 0;
		}

		//advances the mute state
		if (muteStrings == 1) {
			muteStrings = 2;
		}
		
		// Each fret value other than 99 indexes fretMods, so it must be below fretMods.Length. The
		// source array of each strum needs at least as many entries as the fret list.
		int i = 0;

		//upstrum!
		if (thisStrumType == 1) {

			// Up-strums run from the first string to the last at reduced volume.
			for (i = 0; i < thisFretList.Length; i++) {
			
				//if 99, the string shouldn't be played
				if (thisFretList [i] != 99) {
				
					//sets current source clip
					strumSources [strumIndex].sources [i].clip = openNotes [i];

					//sets pitch based on the fret list
					strumSources [strumIndex].sources [i].pitch = fretMods [thisFretList [i]];

					//sets the volume
					strumSources [strumIndex].sources [i].volume = (chordVolume * upStrumVolumeMod);

					//plays the source
					strumSources [strumIndex].sources [i].PlayScheduled (thisTimeToPlay);

					// Only played strings push the time forward, so muted strings leave no gap.
					thisTimeToPlay += (strumSpeedModifier * (180 - playerScript.bpm));
				}
			}
		}

		//downstrum!
		if (thisStrumType == 0) {

			// Down-strums run in reverse string order at full chord volume.
			for (i = (thisFretList.Length - 1); i > -1; i--) {
			
				//if 99, the string shouldn't be played
				if (thisFretList [i] != 99) {
				
					//sets current source clip
					strumSources [strumIndex].sources [i].clip = openNotes [i];

					//sets pitch based on the fret list
					strumSources [strumIndex].sources [i].pitch = fretMods [thisFretList [i]];

					//sets the volume
					strumSources [strumIndex].sources [i].volume = chordVolume;

					//plays the source
					strumSources [strumIndex].sources [i].PlayScheduled (thisTimeToPlay);

					thisTimeToPlay += (strumSpeedModifier * (180 - playerScript.bpm));
				}
			}
		}

		//if not, we're muting
		if (thisStrumType == 2) {

			// A mute strum plays nothing but still advances strumIndex below.
			muteStrings = 1;
		}

		//goes to the next strum array
		strumIndex += 1;

		//resets the counter
		if (strumIndex >= strumSources.Length) {

			strumIndex = 0;
		}
	}

	public virtual void StopPlaying (){

		//stops all our sources
		for (int i = 0; i < strumSources.Length; i++) {

			for (int x = 0; x < strumSources [i].sources.Length; x++) {

				//stop this source!
				strumSources [i].sources [x].Stop ();		
			}
		}
	}
}
