/*
 * Runs a Unity practice player. It loads and saves tempo, meter, loop, length and volume settings
 * in PlayerPrefs, shows and hides the UI panels, and keeps playback time on the audio DSP clock.
 * Play either starts a metronome count-in or starts playback directly; Update counts the count-in
 * beat by beat and calls Play again when it ends. During playback Update first advances a
 * sixteenth counter that moves the measure, then an eighth counter that drives the chord and drum
 * controllers and schedules metronome clicks one eighth ahead. Stop resets the counters, adds the
 * measures played to a lifetime total and brings back the editing UI, while the remaining public
 * methods copy slider and toggle values into fields and back.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.SceneManagement;


[System.Serializable]
public class Player : MonoBehaviour {
	
	TipsController tipScript;
	CustomizationsController customizationsScript;
	/// <summary>
	/// Selects between the two store editions: Start shows the upgrade button only when this is
	/// false, and RateAndExitApp and GoToAppPage branch on it.
	/// </summary>
	public bool isProVersion = false;	
	public GameObject upgradeToProButton;

	private float sceneStartTime;
	private bool autoLoadBool;
	private int autoLoad;
	private Stats statsScript;
	/// <summary>
	/// Step added to the stored rate-prompt threshold each time the prompt is shown, and also the
	/// threshold's default before one is stored; it is compared with statsScript.appRuntimeTotal.
	/// </summary>
	public float rateAppFrequency;
	public bool resetRateDelay;
	public bool deletePlayerPrefs;
	
	bool showResetConfirm = false;
	Rect resetConfirmRect;	
	
	[System.NonSerialized]
	public bool isPlaying = false;

	public Toggle tglCountIn;
	public Slider sldCountInMeasures;
	//1 is playing countInMeasures
	public int playingCountInState;
	/// <summary>
	/// playingCountInState above is 0 when idle and 2 once the count-in has handed over to Play;
	/// Stop returns it to 0. This field is the DSP time the count-in started, the origin of every
	/// count-in beat time.
	/// </summary>
	public double startedPlayingCountInDspTime;
	public int countInMeasuresToPlay;	
	/// <summary>
	/// Half a beat after the count-in starts; once DSP time passes it, Update schedules the click
	/// for beat two.
	/// </summary>
	public double secondBeatMetronomeDspTime;
	
	
	public GameObject measuresInfoParent;
	public GameObject strumPatternParent;
	[System.NonSerialized]
	public float startedPlayingTime;
	/// <summary>
	/// DSP-clock origin of the current pass through the progression, reset at each loop; every
	/// event time is computed from it and an index, so timing errors do not add up from step to
	/// step.
	/// </summary>
	double startedPlayingdspTime;	
	public float startedPlayingDelay;

	public int bpm = 60;
	public int bpmPrecision = 4;
	Vector2 bpmScrollPos;	
	public int beatsPerMeasure;
    bool loopProgression;
	/// <summary>
	/// Measures played per pass; UpdateMeasures and SetBeatsPerMeasureAndMeasures set it equal to
	/// maxMeasures, and the measures slider, whose maximum is maxMeasures, can lower it.
	/// </summary>
	public int measures = 8;
	[System.NonSerialized]
	public int maxMeasures = 8;
	int totalMeasuresPlayedAllTime;
	[System.NonSerialized]
	public int currentMeasure = 1;
	[System.NonSerialized]
	public int currentTotalMeasure = 1;
	[System.NonSerialized]
	public int currentBeat = 1;
	[System.NonSerialized]
	public int currentEighthBeat = 1;	
	float lastBeatTime;	
	/// <summary>
	/// DSP time of the next count-in beat; used only while playingCountInState is 1.
	/// </summary>
	double nextBeatdspTime;
	[System.NonSerialized]
	public double nextEighthBeatdspTime;
	float beatInterval;
	[System.NonSerialized]
	public float eighthInterval;
	float eighthBeatTime;
	[System.NonSerialized]
	public int currentSixteenth;
	double nextSixteenthTime;
	float sixteenthInterval;
	/// <summary>
	/// Overwritten in Start from PlayerPrefs, where the stored default is off.
	/// </summary>
	bool metronomeOn = true;
    Rect nomeIconRect;
	bool nomeMenuOn = false;
	int nomeSoundSet = 0;
    public AudioClip nomeClip1;
    public AudioClip nomeClip2;	
    public AudioClip nomeClip3;
    public AudioClip nomeClip4;
	/// <summary>
	/// Clips in use: metronome1 is the accented click, metronome2 the plain one;
	/// UpdateMetronomeSoundSet points them at clip pair 1-2 or 3-4.
	/// </summary>
	AudioClip metronome1;
    AudioClip metronome2;
	float nomeVolume;	
	
	
	
	ChordController chordScript;
	AudioManager audioScript;
	DrumsController drumScript;
	
	float touchTime;
	/// <summary>
	/// Time the menu was last opened; while not playing, Update ignores touch releases within 0.5 s
	/// of it.
	/// </summary>
	float menuOnTime;
	bool tipToggle;
	
	public GameObject updateNoticeParent;
	
	public GameObject playingInfoParent;
	public GameObject playingBeat;
	public GameObject[] playingBeats;	
	public GameObject playingMeasureTotal;
	public GameObject playingMeasure;
	public GameObject playingMeasures;	
	
	public GameObject desktopUIParent;
	bool desktopInitialized = false;
	
	public GameObject controlsParent;
	public GameObject playButton;
	public GameObject stopButton;	
	
	public GameObject controlOptionsParent;
	public GameObject bpmSlider;
	public GameObject bpmText;

	public GameObject beatsPerMeasureSlider;

	public GameObject loopToggle;
	public GameObject measuresSlider;
	public GameObject measuresText;
	
	public GameObject volumeControlsButton;
	public GameObject menuButtonOff;
	public GameObject menuButtonOn;	
	public GameObject menuParent;
	
	public GameObject volumeControlsParent;	
	public GameObject chordVolumeSlider;
	public GameObject metronomeVolumeSlider;
	public GameObject drumVolumeSlider;
	
	
	public GameObject preferencesParent;

	public GameObject bpmSliderPrecisionSlider;
	public GameObject bpmSliderPrecisionText;	
	
	public GameObject sampleRate24Toggle;
	public GameObject sampleRate44Toggle;	

	
	public GameObject tipToggleParent;	
	
	public GameObject resetConfirmParent;
	
	public GameObject rateAppParent;
	
	public GameObject metronomeIconOff;
	public GameObject metronomeIconOn;	
	public GameObject metronomeOptionsParent;
	public GameObject metronomeSoundSet1Toggle;
	public GameObject metronomeSoundSet2Toggle;	
	
	public GameObject upgradeToProParent;
	
	public GameObject fretMasterParent;
	
   	
	
	
	
	void Start () {	
	
		// The notice shows when no flag is stored yet; the flag is then set to 0, so later runs
		// skip it.
		int updateIsNew = PlayerPrefs.GetInt("updateIsNewC", 1);
		if (updateIsNew == 1) {
			DisplayUpdateNotice (true);
			PlayerPrefs.SetInt("updateIsNewC", 0);
		}
		
		totalMeasuresPlayedAllTime = PlayerPrefs.GetInt("totalMeasuresPlayedAllTime", 0);
		
		if (isProVersion == true) {
			upgradeToProButton.SetActive(false);
		} else {
			upgradeToProButton.SetActive(true);
		}
		
		// Defaults to 24000 and is applied as the scene starts; SetOutputSampleRate stores the
		// value read here.
		AudioSettings.outputSampleRate = PlayerPrefs.GetInt("outputSampleRate", 24000);
		
		autoLoad = PlayerPrefs.GetInt("autoLoad", 0);
		if (autoLoad == 1) {
			autoLoadBool = true;
		} else {
			autoLoadBool = false;
		}		
			
		sceneStartTime = Time.time;
		
		// Each controller is found by tag, so Start fails with a null reference if any of these
		// tags has no object in the scene.
		statsScript = (Stats) GameObject.FindWithTag("Stats").GetComponent( typeof( Stats ) );
		chordScript = (ChordController) GameObject.FindWithTag("Chords").GetComponent( typeof( ChordController ) );
		audioScript = (AudioManager) GameObject.FindWithTag("AudioManager").GetComponent( typeof( AudioManager ) );
		drumScript = (DrumsController) GameObject.FindWithTag("Drums").GetComponent( typeof( DrumsController ) );
		tipScript = (TipsController) GameObject.FindWithTag("Tips").GetComponent( typeof( TipsController ) );
		customizationsScript = (CustomizationsController) GameObject.FindWithTag("Customizations").GetComponent( typeof( CustomizationsController ) );
		
		
		// Both flags are reset in PlayerPrefs at every start; Play and Stop write isPlaying later.
		PlayerPrefs.SetInt("micActive", 0);
		PlayerPrefs.SetInt("isPlaying", 0);
		
		StartCoroutine(CustomWait(0.05f));
		
		// Defaults on a fresh install: 120 bpm, precision 5, 4 beats per measure, looping on, 8
		// measures, metronome volume 1, tips on, metronome off.
		bpm = PlayerPrefs.GetInt("bpm", 120);
		bpmPrecision = PlayerPrefs.GetInt("bpmPrecision", 5);
		
		
		beatsPerMeasure = PlayerPrefs.GetInt("beatsPerMeasure", 4);
		
		int tempLoop = PlayerPrefs.GetInt("loopProgression", 1);
		if (tempLoop == 0) {
			loopProgression = false;
		} else {
			loopProgression = true;
		}
		
		measures = PlayerPrefs.GetInt("measures", 8);

		nomeVolume = PlayerPrefs.GetFloat("nomeVolume", 1.0f);
		GetComponent<AudioSource>().volume = nomeVolume;		
		
		int tempTipToggle = PlayerPrefs.GetInt("tipToggle", 1);
		if (tempTipToggle == 1) {
			tipToggle = true;
		} else {
			tipToggle = false;
		}
		
		int tempMetronomeOn = PlayerPrefs.GetInt("metronomeOn", 0);
		if (tempMetronomeOn == 1) {
			metronomeOn = true;
		} else {
			metronomeOn = false;
		}

		// Start always begins with sound set 0, which matches the initial nomeSoundSet.
		metronome1 = nomeClip1;
		metronome2 = nomeClip2;

		DisplayPlayingInfo(false);
		
	}
	
	/// <summary>
	/// Saves the same settings as OnApplicationQuit, but only once Time.time is past 5 s, so a
	/// pause in the first seconds after startup writes nothing.
	/// </summary>
	void OnApplicationPause() {
		if (Time.time > 5.0f) {
			PlayerPrefs.SetInt("bpm", bpm);
			PlayerPrefs.SetInt("bpmPrecision", bpmPrecision);
			PlayerPrefs.SetInt("beatsPerMeasure", beatsPerMeasure);
			if (loopProgression == true) {PlayerPrefs.SetInt("loopProgression", 1);}
			else {PlayerPrefs.SetInt("loopProgression", 0);}
			
			PlayerPrefs.SetInt("measures", measures);
			
			PlayerPrefs.SetInt("totalMeasuresPlayedAllTime", totalMeasuresPlayedAllTime);
			
			if (metronomeOn == true) {PlayerPrefs.SetInt("metronomeOn", 1);}
			else {PlayerPrefs.SetInt("metronomeOn", 0);}		
			
			PlayerPrefs.SetFloat("nomeVolume", nomeVolume);
			PlayerPrefs.SetFloat("chordVolume", chordScript.masterVolume);
			PlayerPrefs.SetFloat("drumVolume", drumScript.masterVolume);
			
			PlayerPrefs.SetInt("drumsOn", drumScript.drumsOn);
				
			PlayerPrefs.Save();
		}		
	}
		
	void OnApplicationQuit() {
		PlayerPrefs.SetInt("bpm", bpm);
		PlayerPrefs.SetInt("bpmPrecision", bpmPrecision);
		PlayerPrefs.SetInt("beatsPerMeasure", beatsPerMeasure);
		if (loopProgression == true) {PlayerPrefs.SetInt("loopProgression", 1);}
		else {PlayerPrefs.SetInt("loopProgression", 0);}
		
		PlayerPrefs.SetInt("measures", measures);
		
		PlayerPrefs.SetInt("totalMeasuresPlayedAllTime", totalMeasuresPlayedAllTime);
		
		if (metronomeOn == true) {PlayerPrefs.SetInt("metronomeOn", 1);}
		else {PlayerPrefs.SetInt("metronomeOn", 0);}		
		
		PlayerPrefs.SetFloat("nomeVolume", nomeVolume);
		PlayerPrefs.SetFloat("chordVolume", chordScript.masterVolume);
		PlayerPrefs.SetFloat("drumVolume", drumScript.masterVolume);
		
		PlayerPrefs.SetInt("drumsOn", drumScript.drumsOn);
			
		PlayerPrefs.Save();
	}
	
	
	
	
	public IEnumerator CustomWait(float thisDuration) {
		yield return new WaitForSeconds(thisDuration);
	}
	
	
	
	
	
	/// <summary>
	/// Each frame it runs a one-time delayed desktop setup, then the count-in clock, then the
	/// playback clock, or menu touch handling when nothing is playing. Frame timing decides when
	/// events are queued, while the times handed on come from the DSP formulas.
	/// </summary>
	void Update () {

		if (!desktopInitialized == true) {
			// The desktop and chord display are built once, 0.1 s after the scene started.
			if (Time.time >= sceneStartTime + 0.1f) {
				DisplayDesktop(true);
				StartCoroutine(chordScript.DisplayCurrentChordProgression(true));
				chordScript.DisplayCurrentStrumPattern(true);
				desktopInitialized = true;
			}
		}
		
		
		GetComponent<AudioSource>().volume = nomeVolume;
		// Intervals are recomputed every frame from the integer bpm; at 120 bpm they are 0.5, 0.25
		// and 0.125 s.
		beatInterval = 60.0f/bpm;
		eighthInterval = 60.0f/(bpm*2);
		sixteenthInterval = 60.0f/(bpm*4);
		
		// Count-in: each time DSP time passes the next beat, the beat advances and the click for
		// the following beat is scheduled. Example at 120 bpm in 4/4 with two count-in measures
		// started at c: beats fall at c+0.5, c+1.0 and so on, and once DSP time passes c+4.0
		// measure 3 exceeds the count and Play starts playback.
		if (playingCountInState == 1) {
			Screen.sleepTimeout = SleepTimeout.NeverSleep;
			if (AudioSettings.dspTime > nextBeatdspTime) {
				currentBeat++;
				if (currentBeat > beatsPerMeasure) {
					currentMeasure++;
					currentBeat = 1;
					if (currentMeasure > countInMeasuresToPlay) {
						playingCountInState = 2;
						Play();
					}
				}
				// If the count-in has just ended, Play has set the state to 2, so no further
				// count-in beat is scheduled.
				if (playingCountInState == 1) {
						// Computed from the count-in start and the absolute beat index: after
						// advancing to measure 2 beat 3 at 120 bpm, the next beat is c + 0.5*7 =
						// c+3.5.
						nextBeatdspTime = startedPlayingCountInDspTime + beatInterval * ((currentMeasure - 1) * beatsPerMeasure + currentBeat);				
					// No click is queued from the last count-in beat, because it would land on the
					// downbeat where Play starts playback and, with the metronome on, plays its
					// own accented click.
					if (currentMeasure != countInMeasuresToPlay || currentBeat != beatsPerMeasure) {
						QueueMetronome();
					}
				}
				
				UpdatePlayingInfoBeat();
			} else {
				// The branch above first fires when beat two begins, too late to queue beat two's
				// click, so that click is queued once half a beat has passed; the call repeats
				// with the same time on each frame until the beat advances.
				if (currentBeat == 1 && currentMeasure == 1) {
					if (AudioSettings.dspTime > secondBeatMetronomeDspTime) {
						QueueMetronome();
					}
				}
			}
		}
		
		if (isPlaying) {
			Screen.sleepTimeout = SleepTimeout.NeverSleep;
			// The sixteenth clock alone advances the measure, and it runs before the eighth block
			// in the same frame, so at a bar line currentMeasure is already updated when the next
			// eighth time is computed. At 120 bpm in 4/4 the wrap happens when DSP time reaches
			// t0+2.0, 16 sixteenths in.
			if (AudioSettings.dspTime >= nextSixteenthTime) {
				currentSixteenth++;
				if (currentSixteenth > (beatsPerMeasure * 4) - 1) {
					currentSixteenth = 0; 	
					currentMeasure++;
					currentTotalMeasure++;
					// Past the last measure: without looping, playback stops here; with looping,
					// the origin moves to the current DSP time and the measure restarts at 1.
					if (currentMeasure > measures) {
						if (loopProgression == false) {
							Stop();
						} else {
							startedPlayingTime = Time.time;
							startedPlayingdspTime = AudioSettings.dspTime;
							currentMeasure = 1;	
						}
					}
					UpdatePlayingInfoMeasure();
				}
				// Example: measure 2, sixteenth 0 at 120 bpm in 4/4 gives t0 + 0.125*17 =
				// t0+2.125.
				nextSixteenthTime = startedPlayingdspTime + sixteenthInterval * ((currentMeasure - 1) * (beatsPerMeasure * 4) + (currentSixteenth + 1));				 
			}

			
			// Events are scheduled one eighth ahead. The eighth counter runs from 1 to
			// beatsPerMeasure * 2. Nothing is scheduled once the block above has stopped the run.
			if (isPlaying && AudioSettings.dspTime > nextEighthBeatdspTime) {

				// The strum pattern advances once per eighth, before the counters move.
				chordScript.AdvancePlayingStrumPattern();
				
				currentEighthBeat++;
				if (currentEighthBeat > (beatsPerMeasure * 2)) {
					currentEighthBeat = 1;
				}
				
				// Trace at 120 bpm in 4/4: after the eighth at t0+2.0 passes, the counter wraps
				// from 8 to 1, and with currentMeasure already 2 the next time is t0 + 0.25*9 =
				// t0+2.25.
				nextEighthBeatdspTime = startedPlayingdspTime + eighthInterval * ((currentMeasure - 1) * (beatsPerMeasure * 2) + currentEighthBeat);				 

				// One eighth beyond the event being queued; passed to the chord controller with
				// each beat update.
				double limitingLatency = nextEighthBeatdspTime + eighthInterval;
				
				// An odd count means DSP time has just crossed a beat onset, so the displayed beat
				// advances and the quarter-beat update runs. An even count means the next eighth
				// is a beat onset, so its click is queued: count 2 queues the beat-two click at
				// t0+0.5, and count 8 queues the accented click at the next downbeat.
				if (currentEighthBeat % 2 != 0) {
					currentBeat++;
					if (currentBeat > beatsPerMeasure) {
						currentBeat = 1;
					}
					UpdatePlayingInfoBeat();
					chordScript.UpdateQuarterBeat(limitingLatency, currentMeasure);
					drumScript.UpdateBeat(nextEighthBeatdspTime);
				} else {
					chordScript.UpdateEighthBeat(limitingLatency, currentMeasure);
					if (metronomeOn == true) {
						QueueMetronome();
					}
					drumScript.UpdateBeat(nextEighthBeatdspTime);
				}
			}
			
		} else {
			// Runs whenever isPlaying is false, including during a count-in: a touch released more
			// than 0.5 s after the menu opened closes the menu, wherever it lands.
			if (Input.touchCount > 0) {
				if (Input.touches[0].phase == TouchPhase.Ended) {
					if (Time.time > menuOnTime + 0.5f) {
						DisplayMenu(false);
					}
				}
			}
		}			
		
		

	}
	
	
	/// <summary>
	/// Sets the clip on the AudioSource that Play also uses for its immediate clicks, then
	/// schedules it on the DSP clock. During the count-in the target is the next beat, accented
	/// when the current beat is the last of its measure, so the accent lands on each count-in
	/// downbeat.
	/// </summary>
	public void QueueMetronome () {
		if (playingCountInState == 1) {
			if (currentBeat == beatsPerMeasure) {
				GetComponent<AudioSource>().clip = metronome1;
			} else {
				GetComponent<AudioSource>().clip = metronome2;
			}
			
			GetComponent<AudioSource>().PlayScheduled(nextBeatdspTime);
			
		} else {
			// During playback the accent goes on the click before each downbeat.
			if (currentEighthBeat == beatsPerMeasure * 2) {
				GetComponent<AudioSource>().clip = metronome1;
			} else {
				GetComponent<AudioSource>().clip = metronome2;
			}
			
			GetComponent<AudioSource>().PlayScheduled(nextEighthBeatdspTime);
		}
	}	
	
	
	/// <summary>
	/// Called by the play button and again by Update when the count-in ends. With the count-in
	/// toggle on and the state at 0 it only starts the count-in; otherwise, including state 2, it
	/// resets every counter to the start of measure 1 and takes the current DSP time as the
	/// playback origin.
	/// </summary>
	public void Play () {
		
		PlayerPrefs.SetInt("isPlaying", 1);
		playButton.SetActive(false);
		stopButton.SetActive(true);
		
		DisplayMenuButton(false);
		DisplayControlOptions(false);
		
		StartCoroutine(chordScript.DisplayCurrentChordProgression(false));
		chordScript.DisplayCurrentStrumPattern(false);
		
		if (tglCountIn.isOn == true && playingCountInState == 0) {
			measuresInfoParent.SetActive(false);
			strumPatternParent.SetActive(false);			
			playingCountInState = 1;
			startedPlayingCountInDspTime = AudioSettings.dspTime;
			currentBeat = 1;
			currentMeasure = 1;
			nextBeatdspTime = startedPlayingCountInDspTime + beatInterval * ((currentMeasure - 1) * beatsPerMeasure + currentBeat);				
			// The slider value is truncated to whole measures.
			countInMeasuresToPlay = (int) sldCountInMeasures.value;	
			// The first count-in beat sounds immediately with the accent clip.
			GetComponent<AudioSource>().clip = metronome1;
			GetComponent<AudioSource>().Play();
			// Half a beat in, Update queues the beat-two click.
			secondBeatMetronomeDspTime = startedPlayingCountInDspTime + beatInterval/2;
		}
		
		if (playingCountInState != 1) {
			measuresInfoParent.SetActive(true);
			strumPatternParent.SetActive(true);			
			chordScript.DisplayPlayingChords(true);	
			chordScript.ShowFirstStrumOnPlay();
			isPlaying = true;
			startedPlayingTime = Time.time;
			startedPlayingdspTime = AudioSettings.dspTime;
			
			currentBeat = 1;
			currentEighthBeat = 1;
			currentSixteenth = 0;
			currentMeasure = 1;
			currentTotalMeasure = 1;
			
			// At 120 bpm the first sixteenth and first eighth fall at t0 + 0.125 and t0 + 0.25.
			nextSixteenthTime = startedPlayingdspTime + sixteenthInterval * ((currentMeasure - 1) * (beatsPerMeasure * 4) + (currentSixteenth + 1));				 
			nextEighthBeatdspTime = startedPlayingdspTime + eighthInterval * ((currentMeasure - 1) * (beatsPerMeasure * 2) + currentEighthBeat);
			
			// Only the first downbeat click is played immediately; Update queues every later
			// click.
			if (metronomeOn == true) {
				GetComponent<AudioSource>().clip = metronome1;
				GetComponent<AudioSource>().Play();
			}
			// The controllers receive the meter and the first eighth time before Update's first
			// eighth tick reaches them.
			chordScript.SetBeatVariables(beatsPerMeasure, measures);
			drumScript.SetBeatVariables(beatsPerMeasure, nextEighthBeatdspTime);	
		}
		
		DisplayPlayingInfo(true);
	}

	/// <summary>
	/// Called by the stop button, or by Update when a non-looping pass ends; returns the counters
	/// and count-in state to their idle values and stops the chord and drum controllers.
	/// </summary>
	public void Stop () {
		playButton.SetActive(true);
		stopButton.SetActive(false);
		DisplayPlayingInfo(false);
		DisplayVolumeControls(false);

		DisplayMenuButton(true);
		
		DisplayControlOptions(true);
		
		chordScript.DisplayPlayingChords(false);
		StartCoroutine(chordScript.DisplayCurrentChordProgression(true));
		chordScript.DisplayCurrentStrumPattern(true);
		isPlaying = false;
		PlayerPrefs.SetInt("isPlaying", 0);
		playingCountInState = 0;
		currentBeat = 1;
		currentMeasure = 1;
		
		// currentTotalMeasure starts at 1, so a run stopped in its first measure adds one; once
		// the lifetime total passes 99, each stop calls the unlock for background 8.
		totalMeasuresPlayedAllTime = totalMeasuresPlayedAllTime+currentTotalMeasure;
		if (totalMeasuresPlayedAllTime > 99) {
			customizationsScript.UnlockBackgroundImage(8);
		}
		currentTotalMeasure = 1;
		
		GetComponent<AudioSource>().Stop();

		chordScript.StopPlaying();
		drumScript.StopPlaying();
		
		Screen.sleepTimeout = SleepTimeout.SystemSetting;			
	}
	
	
	
	/// <summary>
	/// Sets both the played length and its maximum to the given count, then refreshes every control
	/// to match.
	/// </summary>
	public void SetBeatsPerMeasureAndMeasures(int thisBeatsPerMeasure, int thisMeasures) {
		beatsPerMeasure = thisBeatsPerMeasure;
		measures = thisMeasures;
		maxMeasures = thisMeasures;
		UpdateControlOptions();
	}
	
 
      
    public void DisplayPlayingInfo (bool shouldDisplay) {
		playingInfoParent.SetActive(shouldDisplay);
		if (shouldDisplay == true) {
			UpdatePlayingInfoBeat();
			UpdatePlayingInfoMeasure();	
		}
	}

	
	
	public void UpdatePlayingInfoBeat () {
		Text txt = (Text) playingBeat.GetComponent( typeof( Text ) );
		txt.text = ""+currentBeat;
	}	
	
	public void UpdatePlayingInfoMeasure () {
		Text txt = (Text) playingMeasureTotal.GetComponent( typeof( Text ) );
		txt.text = ""+currentTotalMeasure;		
		txt = (Text) playingMeasure.GetComponent( typeof( Text ) );
		txt.text = ""+currentMeasure;			
		txt = (Text) playingMeasures.GetComponent( typeof( Text ) );
		txt.text = ""+measures;	
	}
	
	
	
	
	public void DisplayDesktop (bool shouldDisplay) {
		
		desktopUIParent.SetActive(shouldDisplay);
		if (shouldDisplay == true) {
			DisplayControlOptions(true);
			DisplayControls(true);
			DisplayMenuButton(true);	
			DisplayMetronomeIcon(true);
		}
	}
	
	/// <summary>
	/// Also shows the control options panel, but unlike UpdateControlOptions it leaves the
	/// beats-per-measure slider and the loop toggle unrefreshed.
	/// </summary>
	public void DisplayControls (bool shouldDisplay) {
		
		controlsParent.SetActive(shouldDisplay);
		if (shouldDisplay == true) {
			playButton.SetActive(true);
			stopButton.SetActive(false);
		}
		controlOptionsParent.SetActive(shouldDisplay);
		if (shouldDisplay == true) {
			SetBPMSliderValue();
			SetBPMText();
			StartCoroutine(SetMeasuresSliderValue());
			SetMeasuresText();
		}
		
	}
	
	
	public void DisplayControlOptions (bool shouldDisplay) {
		controlOptionsParent.SetActive(shouldDisplay);
		if (shouldDisplay == true) {
			UpdateControlOptions();
		}
	}
	
	public void UpdateControlOptions () {
		SetBPMSliderValue();
		SetBPMText();
		SetBeatsPerMeasureSliderValue();
		SetLoopToggleValue();
		StartCoroutine(SetMeasuresSliderValue());
		SetMeasuresText();
	}	
	
	public void SetBPMSliderValue () {
		Slider sliderScript = (Slider) bpmSlider.GetComponent( typeof( Slider ) );
		sliderScript.value = bpm;
	}

	public void SetBPMText () {
		Text txt = (Text) bpmText.GetComponent( typeof( Text ) );
		txt.text = ""+bpm;
	}
	
	/// <summary>
	/// Rounds the slider value down to a multiple of bpmPrecision, clamps it to 30..180 and writes
	/// it back to the slider. Examples: 97 with precision 5 gives 19*5 = 95; 32 with precision 10
	/// gives 30; 184 with precision 4 gives 184, clamped to 180.
	/// </summary>
	public void SetBPMUsingSlider () {
		Slider sliderScript = (Slider) bpmSlider.GetComponent( typeof( Slider ) );	
		bpm = (int) sliderScript.value;
		
		int value = bpm/bpmPrecision;
		int newBPM = value*bpmPrecision;
		if (newBPM < 30) {
			newBPM = 30;
		}
		if (newBPM > 180) {
			newBPM = 180;
		}
		bpm = newBPM;
		sliderScript.value = bpm;
        
		SetBPMText();
	}	
	

	
	
	public void SetBeatsPerMeasureSliderValue () {
		Slider sliderScript = (Slider) beatsPerMeasureSlider.GetComponent( typeof( Slider ) );
		sliderScript.value = beatsPerMeasure;
		
		Text txt = (Text) beatsPerMeasureSlider.GetComponentInChildren( typeof( Text ) );
		// A slider with no Text child is left without a label.
		if (txt != null) {
			txt.text = ""+beatsPerMeasure;
		}
		
		
	}
	
	/// <summary>
	/// Reads the meter from the slider and refreshes the strum pattern; changes made in the first
	/// second after scene start do not rebuild the chord progression.
	/// </summary>
	public void SetBeatsPerMeasure () {
		Slider sliderScript = (Slider) beatsPerMeasureSlider.GetComponent( typeof( Slider ) );	
		beatsPerMeasure = (int) sliderScript.value;	
		
		Text txt = (Text) beatsPerMeasureSlider.GetComponentInChildren( typeof( Text ) );
		if (txt != null) {
			txt.text = ""+beatsPerMeasure;
		}

		StartCoroutine(chordScript.UpdateCurrentStrumPattern());
		
		if (Time.time >= sceneStartTime + 1) {
			StartCoroutine (chordScript.UpdateChordProgressionAfterBeatChange(beatsPerMeasure));
		}
		
		
		
	}
	
	/// <summary>
	/// The count-in length is kept on this slider rather than in a field; Play reads it from the
	/// slider.
	/// </summary>
	public void SetCountInSliderText() {
		Slider sliderScript = (Slider) sldCountInMeasures.GetComponent( typeof( Slider ) );
		Text txt = (Text) sldCountInMeasures.GetComponentInChildren( typeof( Text ) );		
		if (txt != null) {
			txt.text = ""+sliderScript.value;
		}		
	}
	
	public void SetLoopToggleValue () {
		Toggle toggle = (Toggle) loopToggle.GetComponent( typeof( Toggle ) );
		toggle.isOn = loopProgression;
	}
	
	/// <summary>
	/// Update reads the flag when a pass reaches its end.
	/// </summary>
	public void ToggleLoop () {
		Toggle toggle = (Toggle) loopToggle.GetComponent( typeof( Toggle ) );
		loopProgression = toggle.isOn;
	}	
	
	/// <summary>
	/// Resets the played length to the new maximum, dropping any shorter length chosen on the
	/// slider.
	/// </summary>
	public void UpdateMeasures (int thisMaxMeasures) {
		maxMeasures = thisMaxMeasures;
		measures = maxMeasures;
	}
	
	/// <summary>
	/// Waits for the end of the frame, starts chordScript.GetMaxMeasures for the current meter,
	/// waits for another frame end, and only then copies maxMeasures and measures into the slider.
	/// Because this is a coroutine, the SetMeasuresText call that its callers make right after
	/// starting it shows measures before the slider is updated.
	/// </summary>
	public IEnumerator SetMeasuresSliderValue () {
		yield return new WaitForEndOfFrame();
		Slider sliderScript = (Slider) measuresSlider.GetComponent( typeof( Slider ) );
		
		StartCoroutine(chordScript.GetMaxMeasures(beatsPerMeasure));
		yield return new WaitForEndOfFrame();
		sliderScript.maxValue = maxMeasures;
		sliderScript.value = measures;
		
	}
	
	public void SetMeasuresText () {
		
		
		
		Text txt = (Text) measuresText.GetComponent( typeof( Text ) );
		txt.text = ""+measures;
	}
	
	public void SetMeasuresUsingSlider () {
		Slider sliderScript = (Slider) measuresSlider.GetComponent( typeof( Slider ) );	
		measures = (int) sliderScript.value;
		SetMeasuresText();
	}	
	
		

	
	
	/// <summary>
	/// Both values hide the open menu; false also hides the closed-menu button, which is how Play
	/// removes every menu control.
	/// </summary>
	public void DisplayMenuButton (bool shouldDisplay) {
		if (shouldDisplay == true) {
			menuButtonOff.SetActive(true);
			menuButtonOn.SetActive(false);
			menuParent.SetActive(false);			
		} else {
			menuButtonOff.SetActive(false);
			menuButtonOn.SetActive(false);
			menuParent.SetActive(false);			
		}
	}
	
	/// <summary>
	/// Recording menuOnTime starts the 0.5 s window in Update during which touch releases do not
	/// close the menu.
	/// </summary>
	public void DisplayMenu (bool shouldDisplay) {
		if (shouldDisplay == true) {
			menuButtonOn.SetActive(true);
			menuButtonOff.SetActive(false);
			menuParent.SetActive(true);
			menuOnTime = Time.time ;
		} else {
			menuButtonOn.SetActive(false);
			menuButtonOff.SetActive(true);
			menuParent.SetActive(false);			
		}
	}
	

	
	/// <summary>
	/// Acts as a toggle: while the panel is open, any call closes it. When not playing, the desktop
	/// is hidden while the panel is open and restored when it closes; during playback the rest of
	/// the UI is left as it is.
	/// </summary>
	public void DisplayVolumeControls (bool shouldDisplay) {
		
		if (volumeControlsParent.activeSelf == true) {
			shouldDisplay = false;
		}
		
		
		if (shouldDisplay == true) {
			if (isPlaying == false) {
				DisplayDesktop(false);
				DisplayMenu(false);
				DisplayMenuButton(false);
			}
			
			volumeControlsParent.SetActive(true);
			SetVolumeSliders();
		} else {
			volumeControlsParent.SetActive(false);
			if (isPlaying == false) {
				DisplayDesktop(true);
				DisplayMenuButton(true);
			}
		}
	}
	
	
	
	public void SetVolumeSliders () {
		Slider sliderScript = (Slider) chordVolumeSlider.GetComponent( typeof( Slider ) );
		sliderScript.value = chordScript.masterVolume;
		
		sliderScript = (Slider) metronomeVolumeSlider.GetComponent( typeof( Slider ) );
		sliderScript.value = nomeVolume;
		
		sliderScript = (Slider) drumVolumeSlider.GetComponent( typeof( Slider ) );
		sliderScript.value = drumScript.masterVolume;		
	}
	
	/// <summary>
	/// Chord volume goes both to the chord controller, whose value is saved on pause and quit, and
	/// to the audio manager.
	/// </summary>
	public void UpdateChordVolume () {
		Slider sliderScript = (Slider) chordVolumeSlider.GetComponent( typeof( Slider ) );
		chordScript.masterVolume = sliderScript.value;
		audioScript.chordVolume = sliderScript.value;
	}
	
	/// <summary>
	/// Update copies nomeVolume to the AudioSource every frame, so the change is heard from the
	/// next frame on.
	/// </summary>
	public void UpdateMetronomeVolume () {
		Slider sliderScript = (Slider) metronomeVolumeSlider.GetComponent( typeof( Slider ) );
		nomeVolume = sliderScript.value;
	}
	
	public void UpdateDrumVolume () {
		Slider sliderScript = (Slider) drumVolumeSlider.GetComponent( typeof( Slider ) );
		drumScript.masterVolume = sliderScript.value;		
	}	
	
	
	
	/// <summary>
	/// Opening hides the desktop and menu and fills the preference controls from current values;
	/// closing restores the desktop and the closed-menu button.
	/// </summary>
	public void DisplayPreferences (bool shouldDisplay) {
		if (shouldDisplay == true) {
			DisplayDesktop(false);
			DisplayMenu(false);
			DisplayMenuButton(false);		
			preferencesParent.SetActive(true);
			SetBPMSliderPrecisionSlider();
			UpdateSampleRateToggles();
			tipScript.UpdateTipToggleInPreferences();
			customizationsScript.UpdateCurrentBackgroundButton();
		} else {
			preferencesParent.SetActive(false);
			DisplayDesktop(true);
			DisplayMenuButton(true);
		}
	}
	
	public void HidePreferences () {
		preferencesParent.SetActive(false);
	}
	
	
	
	public void SetBPMSliderPrecisionSlider () {
		Slider sliderScript = (Slider) bpmSliderPrecisionSlider.GetComponent( typeof( Slider ) );	
		sliderScript.value = bpmPrecision;
		Text txt = (Text) bpmSliderPrecisionText.GetComponent( typeof( Text ) );
		txt.text = ""+bpmPrecision;	
	}
	
	public void UpdateBPMSliderPrecision () {
		Slider sliderScript = (Slider) bpmSliderPrecisionSlider.GetComponent( typeof( Slider ) );	
		bpmPrecision = (int)sliderScript.value;
		Text txt = (Text) bpmSliderPrecisionText.GetComponent( typeof( Text ) );
		txt.text = ""+bpmPrecision;
	}

	/// <summary>
	/// Any rate other than 24000 or 44100 leaves both toggles off.
	/// </summary>
	public void UpdateSampleRateToggles () {
		int tempSampleRate = AudioSettings.outputSampleRate;
		Toggle tgl = (Toggle)sampleRate24Toggle.GetComponent(typeof(Toggle));
		if (tempSampleRate == 24000) {
			tgl.isOn = true;
		} else {		
			tgl.isOn = false;
		}
		tgl = (Toggle)sampleRate44Toggle.GetComponent(typeof(Toggle));
		if (tempSampleRate == 44100) {
			tgl.isOn = true;
		} else {	
			tgl.isOn = false;
		}
	}
	
	/// <summary>
	/// Index 0 selects 24000 Hz and index 1 selects 44100 Hz, applied now and saved for Start; any
	/// other index changes nothing.
	/// </summary>
	public void SetOutputSampleRate (int toggleIndex) {
		if (toggleIndex == 0) {
			AudioSettings.outputSampleRate = 24000;
			PlayerPrefs.SetInt("outputSampleRate", 24000);
		}
		if (toggleIndex == 1) {
			AudioSettings.outputSampleRate = 44100;
			PlayerPrefs.SetInt("outputSampleRate", 44100);
		}
	}	
	
	
	
	/// <summary>
	/// Showing the dialog hides preferences; closing it returns to the desktop rather than to
	/// preferences.
	/// </summary>
	public void DisplayResetConfirm (bool shouldDisplay) {
		resetConfirmParent.SetActive(shouldDisplay);
		if (shouldDisplay == true) {
			preferencesParent.SetActive(false);
		} else {
			DisplayDesktop(true);
			DisplayMenuButton(true);				
		}
	}
	
	/// <summary>
	/// Clears every stored setting, then stores resetTips as 1 after the wipe so that flag remains,
	/// and loads build scene 1.
	/// </summary>
	public void ResetAllData () {
		PlayerPrefs.DeleteAll();	
		PlayerPrefs.SetInt("resetTips", 1);
		
		StartCoroutine(CustomWait(0.1f));
		
		SceneManager.LoadScene(1, LoadSceneMode.Single);		
	}	
	
	
	
	/// <summary>
	/// Shows the rating prompt when the stats runtime total exceeds the stored threshold and no
	/// rating has been recorded, then moves the threshold on by rateAppFrequency. Example: with
	/// frequency 600 and runtime 700 the prompt shows and 1200 is stored, so it next appears past
	/// 1200. Otherwise the free edition shows the promotion panel and the pro edition quits.
	/// </summary>
	public void RateAndExitApp () {
		statsScript.UpdateTime();
		
		float rateAppDelay = PlayerPrefs.GetFloat("appRateDelay", rateAppFrequency);
		if (statsScript.appRuntimeTotal > rateAppDelay && PlayerPrefs.GetInt("didRateApp", 0) == 0) {
			DisplayMenu(false);
			DisplayMenuButton(false);
			DisplayDesktop(false);	
			rateAppParent.SetActive(true);
			
			rateAppDelay = rateAppDelay + rateAppFrequency;
			PlayerPrefs.SetFloat("appRateDelay", rateAppDelay);
		} else {
			if (isProVersion == false) {
				DisplayMenu(false);
				DisplayMenuButton(false);
				DisplayDesktop(false);	
				fretMasterParent.SetActive(true);
			} else {
				Application.Quit();
			}
		}
	}
	
	/// <summary>
	/// Opens the store page of the running edition, records didRateApp so RateAndExitApp stops
	/// prompting, and quits.
	/// </summary>
	public void GoToAppPage () {
		if (isProVersion == true) {
			Application.OpenURL("https://play.google.com/store/apps/details?id=com.obberenProductions.ChordProgressionStudioPro");	
		} else {
			Application.OpenURL("https://play.google.com/store/apps/details?id=com.obberenProductions.ChordProgressionStudioFree");	
		}
		rateAppParent.SetActive(false);
		PlayerPrefs.SetInt("didRateApp", 1);
		Application.Quit();
	}
	
	public void ExitApp () {
		rateAppParent.SetActive(false);
		fretMasterParent.SetActive(false);
		Application.Quit();
	}	
	
	public void GoToUpgradeToPROPage () {
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.obberenProductions.ChordProgressionStudioPro");	
		upgradeToProParent.SetActive(false);
	}
	
	public void GoToFretMasterAppPageAndQuit () {
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.obberenProductions.FretMasterFREE");	
		fretMasterParent.SetActive(false);
		Application.Quit();
	}	
	
	
	
	
	
	/// <summary>
	/// true shows whichever icon matches metronomeOn; false hides both.
	/// </summary>
	public void DisplayMetronomeIcon (bool shouldDisplay) {
		if (shouldDisplay == true) {
			if (metronomeOn == true) {
				metronomeIconOn.SetActive(true);
				metronomeIconOff.SetActive(false);
			} else {
				metronomeIconOn.SetActive(false);
				metronomeIconOff.SetActive(true);
			}
		} else {
			metronomeIconOn.SetActive(false);
			metronomeIconOff.SetActive(false);
		}
	}
	
	/// <summary>
	/// The new state is saved on pause or quit and read back in Start.
	/// </summary>
	public void ToggleMetronome () {
		metronomeOn = !metronomeOn;
		
		DisplayMetronomeIcon(true);
		
	}
	
	
	public void DisplayMetronomeOptions (bool shouldDisplay) {
		metronomeOptionsParent.SetActive(shouldDisplay);
		if (shouldDisplay == true) {
			DisplayDesktop(false);
			DisplayMenu(false);
			DisplayMenuButton(false);
		} else {
			DisplayDesktop(true);
			DisplayMenuButton(true);	
		}
	}
	
	/// <summary>
	/// Only the values 0 and 1 set the toggles; UpdateMetronomeSoundSet is the only method that
	/// changes nomeSoundSet.
	/// </summary>
	public void SetMetronomeSoundSetToggles () {
		Toggle tgl = null;
		if (nomeSoundSet == 0) {
			tgl = (Toggle)metronomeSoundSet1Toggle.GetComponent(typeof(Toggle));
			tgl.isOn = true;
			tgl = (Toggle)metronomeSoundSet2Toggle.GetComponent(typeof(Toggle));
			tgl.isOn = false;			
		}
		if (nomeSoundSet == 1) {
			tgl = (Toggle)metronomeSoundSet1Toggle.GetComponent(typeof(Toggle));
			tgl.isOn = false;
			tgl = (Toggle)metronomeSoundSet2Toggle.GetComponent(typeof(Toggle));
			tgl.isOn = true;			
		}		
	}
	
	
	/// <summary>
	/// The first toggle decides: on selects clips 1 and 2, off selects clips 3 and 4. The choice is
	/// not stored, and Start always begins with set 0.
	/// </summary>
	public void UpdateMetronomeSoundSet () {
		Toggle toggle = (Toggle)metronomeSoundSet1Toggle.GetComponent(typeof(Toggle));
		if (toggle.isOn == true) {
			nomeSoundSet = 0;
			metronome1 = nomeClip1;
			metronome2 = nomeClip2;
		} else {
			nomeSoundSet = 1;
			metronome1 = nomeClip3;
			metronome2 = nomeClip4;
		}
	}	
	
	
	
	/// <summary>
	/// Closing the panel rebuilds the desktop along with the chord progression and strum display.
	/// </summary>
	public void DisplayUpgradeToPro (bool shouldDisplay) {
		upgradeToProParent.SetActive(shouldDisplay);
		if (shouldDisplay == false) {
			DisplayDesktop(true);
			
			StartCoroutine(chordScript.DisplayCurrentChordProgression(true));
			chordScript.DisplayCurrentStrumPattern(true);
		}
	}
	
	public void DisplayUpdateNotice (bool shouldDisplay) {
		updateNoticeParent.SetActive(shouldDisplay);
	}
	
}
