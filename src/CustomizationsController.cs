/*
 * Manages the app's background image, foreground overlay opacity and background unlocks, saved in
 * PlayerPrefs. Start loads the saved choice and lock states, and Update runs three timers:
 * reopening the picker after slider use, closing the unlock-requirement notice, and showing queued
 * unlock announcements one at a time. An announcement waits until the desktop UI is showing and
 * nothing is playing, no tip, update notice or menu is open, and the delay has passed. Lock index
 * 5 unlocks itself once the Stats totals exceed 3600. Lock and choice arrays are indexed alike.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// Per-image lock state; unlockDisplayed is true once the unlock notice has been shown, or when the
/// image was already unlocked at load.
/// </summary>
[System.Serializable]
public class BackgroundImageLock {
	
	public bool locked;
	public string unlockInstructions;
	public bool proOnly;
	public bool unlockDisplayed;
}

/// <summary>
/// UI pieces for one entry in the background picker, matched by index to backgroundImageLocks.
/// </summary>
[System.Serializable]
public class BackgroundChoice {
	
	public GameObject borderObject;
	public GameObject buttonObject;
	public GameObject lockedObject;
	public GameObject proOnlyObject;
}

public class CustomizationsController : MonoBehaviour {	
	
	private Player playerScript;
	private TipsController tipsScript;
	private Stats statsScript;
	
	public bool resetLocks;
	/// <summary>
	/// Needs at least six entries, since Update reads index 5 directly.
	/// </summary>
	public BackgroundImageLock[] backgroundImageLocks;
	private float unlockCheckLastTime;
	public float unlockCheckInterval;
	
	public GameObject unlockRequirementWindow;
	public GameObject unlockRequirementObject;
	private bool displayingRequirementWindow;
	private float requirementWindowStartTime;
	public float requirementWindowTimeout;
	
	/// <summary>
	/// Set by UnlockBackgroundImage; stays true while more than one unannounced unlock remains.
	/// </summary>
	public bool unlockQueued;
	private float unlockDisplayDelayStartTime;
	public float unlockDisplayDelay;
	
	public GameObject backgroundImageUnlockedParent;
	public GameObject backgroundImageUnlockedImageObject;
	private float backgroundImageUnlockedStartTime;
	public float backgroundImageUnlockedTimeout;
	private bool backgroundImageUnlockedDisplaying;
	
	public Sprite[] backgroundImages;
	public int currentBackgroundIndex;
	public GameObject backgroundImageObject;
	public GameObject foregroundObject;
	/// <summary>
	/// Alpha of the foreground overlay; 0.2745098 is the default restored on each background
	/// change.
	/// </summary>
	public float foregroundOpacity;
	public GameObject chosenBackgroundImage;
	
	// Choose Background Window
	
	public GameObject chooseBackgroundWindow;
	private float displayChooseBackgroundWindowStartTime;
	/// <summary>
	/// Must be at least as long as backgroundImageLocks, because UpdateChoiceLocks indexes it with
	/// lock indices.
	/// </summary>
	public BackgroundChoice[] backgroundChoices;
	public Color normalColor;
	public Color chosenColor;
	public GameObject opacitySlider;
	private float sliderStartTime;
	private bool sliderMoving;
	public float sliderTimeout;

	// Use this for initialization
	public void Start () {
		// playerScript must be found before LoadLocks runs, as LoadLocks reads isProVersion.
		playerScript = GameObject.FindWithTag ("PlayerParent").GetComponent ("Player") as Player;	
		tipsScript = GameObject.FindWithTag ("Tips").GetComponent ("TipsController") as TipsController;
		statsScript = GameObject.FindWithTag ("Stats").GetComponent ("Stats") as Stats;
		
		// With no saved values, image 1 and an opacity of 0.2745098 are used.
		currentBackgroundIndex = PlayerPrefs.GetInt ("currentBackgroundImage", 1);
		foregroundOpacity = PlayerPrefs.GetFloat ("foregroundOpacity", 0.2745098f);
		
		LoadLocks ();
		Image image = (Image) backgroundImageObject.GetComponent (typeof(Image));
		image.sprite = backgroundImages [currentBackgroundIndex];
		
		image = (Image) foregroundObject.GetComponent (typeof(Image));
		Color currentColor = image.color;
		currentColor.a = foregroundOpacity;
		image.color = currentColor;
	}
	
	// Update is called once per frame
	public void Update () {
		// Each SliderMoved call pushes sliderStartTime forward, so the picker reopens only after
		// the slider has been still for sliderTimeout.
		if (sliderMoving) {		
			if (Time.time > sliderStartTime + sliderTimeout) {
				sliderMoving = false;
				DisplayChooseBackgroundWindow (true);
			}
		}
		
		if (displayingRequirementWindow) {
			if (Time.time > requirementWindowStartTime + requirementWindowTimeout) {
				unlockRequirementWindow.SetActive (false);
				displayingRequirementWindow = false;
			}
		}
		
		// The else branch keeps a new announcement from starting while one is still shown.
		if (backgroundImageUnlockedDisplaying) {
			if (Time.time > backgroundImageUnlockedStartTime + backgroundImageUnlockedTimeout) {
				backgroundImageUnlockedParent.SetActive (false);
				backgroundImageUnlockedDisplaying = false;
			}
		} else if (unlockQueued) {

			// Any of these conditions failing restarts the delay, so the full unlockDisplayDelay
			// must pass with the screen idle.
			if (playerScript.desktopUIParent.activeSelf && 
			    !playerScript.isPlaying && 
			    !playerScript.updateNoticeParent.activeSelf && 
			    !tipsScript.showingTip &&
			    !playerScript.menuParent.activeSelf) {

				if (Time.time > unlockDisplayDelayStartTime + unlockDisplayDelay) {
										
					List<int> unlockableImageIndexes = new List<int>();
					// Starts at 3 because images 0 to 2 are unlocked by default and never
					// announced.
					for (int i = 3; i < backgroundImageLocks.Length; i++) {
						if (backgroundImageLocks[i].locked == false && backgroundImageLocks[i].unlockDisplayed == false) {
							if (backgroundImageLocks[i].proOnly == false || playerScript.isProVersion) {
								unlockableImageIndexes.Add(i);
							}
						}
					}
					
					// Only the first pending image is shown per pass;
					// DisplayUnlockedBackgroundImage marks it displayed, so the next pass finds
					// the next one.
					if (unlockableImageIndexes.Count > 0) {
						DisplayUnlockedBackgroundImage (unlockableImageIndexes[0]);

						// With exactly one pending image the queue clears now; with two or more it
						// stays set for later passes.
						if (unlockableImageIndexes.Count == 1) {
							unlockQueued = false;
						}
					} else {				
						unlockQueued = false;
					}				
				}
			} else {
				unlockDisplayDelayStartTime = Time.time;
			}
		}

		// A new touch dismisses the unlock notice and restarts the delay before the next queued
		// one.
		if (Input.touchCount > 0) {
			if (Input.touches[0].phase == TouchPhase.Began) {
				backgroundImageUnlockedParent.SetActive(false);
				backgroundImageUnlockedDisplaying = false;
				unlockDisplayDelayStartTime = Time.time;
			}
		}
		
		if (backgroundImageLocks [5].locked) {

			if (Time.time > unlockCheckLastTime + unlockCheckInterval) {
				
				// Stats are refreshed only while idle; the check then repeats every
				// unlockCheckInterval.
				if (!playerScript.isPlaying && !tipsScript.showingTip && !playerScript.menuParent.activeSelf) {
					// Check total usage time:					
					statsScript.UpdateTime();
																	
					if (statsScript.appRuntimeTotal + statsScript.sceneTimeTotal > 3600) {	
						UnlockBackgroundImage (5);				
					}
				}
				
				unlockCheckLastTime = Time.time;
			} 
		}
	}
	
	public void OnApplicationPause () {
		// Pauses within the first 5 seconds of play do not save; quitting always saves.
		if (Time.time > 5f) {
			PlayerPrefs.SetInt ("currentBackgroundImage", currentBackgroundIndex);
			PlayerPrefs.SetFloat ("foregroundOpacity", foregroundOpacity);
			SaveLocks ();
			PlayerPrefs.Save ();
		}
	}
	
	public void OnApplicationQuit () {
		PlayerPrefs.SetInt ("currentBackgroundImage", currentBackgroundIndex);
		PlayerPrefs.SetFloat ("foregroundOpacity", foregroundOpacity);
		SaveLocks ();
		PlayerPrefs.Save ();
	}
	
	public void UpdateCurrentBackgroundButton () {
		Image image = (Image) chosenBackgroundImage.GetComponent (typeof(Image));
		image.sprite = backgroundImages [currentBackgroundIndex];
	}
		
	// Change Background:
	
	public void DisplayChooseBackgroundWindow (bool shouldDisplay) {
		
		chooseBackgroundWindow.SetActive (shouldDisplay);
		
		if (shouldDisplay) {
			displayChooseBackgroundWindowStartTime = Time.time;
			// Highlights the current choice and refreshes lock overlays each time the picker
			// opens.
			UpdateChoices();
			UpdateChoiceLocks();
		} else {
			unlockRequirementWindow.SetActive(false);
			displayingRequirementWindow = false;
		}
	}
	
	public void DisplayOpacitySlider (bool shouldDisplay) {
		
		opacitySlider.SetActive (shouldDisplay);
		
		if (shouldDisplay) {
			UpdateSliderValue ();
		} else {
			// Closing the slider brings back the desktop and menu button.
			playerScript.DisplayDesktop (true);
			playerScript.DisplayMenuButton (true);
		}
	}
	
	public void UpdateChoices () {
		for (int i = 0; i < backgroundChoices.Length; i++) {
			Image border = (Image) backgroundChoices[i].borderObject.GetComponent (typeof(Image));
			// Choice index i matches background image index i.
			if (currentBackgroundIndex == i) {
				border.color = chosenColor;
			} else {
				border.color = normalColor;
			}
		}
	}

	public void UpdateSliderValue () {
		// Maps opacity to slider position: the default 0.2745098 × 255 = 70, so the slider reads
		// 170 − 70 = 100; SliderMoved inverts this.
		float sliderValue = 170f - (foregroundOpacity * 255f);

		Slider slider = (Slider) opacitySlider.GetComponent (typeof(Slider));
		slider.value = sliderValue;
	}
	
	public void ChooseBackground (int imageIndex) {
		currentBackgroundIndex = imageIndex;
		Image image = (Image) backgroundImageObject.GetComponent (typeof(Image));
		image.sprite = backgroundImages [currentBackgroundIndex];
		UpdateChoices ();
		
		foregroundOpacity = 0.2745098f;
		image = (Image) foregroundObject.GetComponent (typeof(Image));
		Color currentColor = image.color;
		currentColor.a = foregroundOpacity;
		image.color = currentColor;
		
		// Resetting the start time makes any SliderMoved call in the next 0.1 seconds be ignored,
		// including one raised by the value set below.
		displayChooseBackgroundWindowStartTime = Time.time;
		UpdateSliderValue ();
	}

	public void SliderMoved () {
		// if FingerUp event happens within the first 0.1 second after the window is open, it means
		// Unity misfired and this is a background button click
		if (Time.time >= displayChooseBackgroundWindowStartTime + 0.1f) {		
			
			DisplayChooseBackgroundWindow (false);
			sliderStartTime = Time.time;
			sliderMoving = true;
			
			Slider slider = (Slider) opacitySlider.GetComponent (typeof(Slider));	
			// Inverse of UpdateSliderValue: a slider value of 100 gives (170 − 100) / 255 ≈
			// 0.2745.
			foregroundOpacity = (170f - slider.value) / 255f;
			
			Image image = (Image) foregroundObject.GetComponent (typeof(Image));
			Color currentColor = image.color;
			currentColor.a = foregroundOpacity;
			image.color = currentColor;
		}
	}

	public void HideChoicesWindowForSlider () {
		DisplayChooseBackgroundWindow (false);
	}
	
	// Background Image locks:
	
	public void LoadLocks () {
		for (int i = 0; i < backgroundImageLocks.Length; i++) {
					
			bool locked = false; // 0
			// Stored codes: 0 unlocked, 1 locked, 99 (the default when no key exists) means use
			// the built-in rule. Any other value leaves the image unlocked.
			int lockValue = PlayerPrefs.GetInt ("backgroundImageLock" + i, 99);
			
			// resetLocks makes every image fall back to the built-in rule, ignoring saved state.
			if (resetLocks) {
				lockValue = 99;
			}
			
			if (lockValue == 0) {
				locked = false;
			} else if (lockValue == 1) {
				locked = true;
			} else if (lockValue == 99) {				
				// Built-in rule: images 0 to 2 start unlocked, every later one locked.
				if (i < 3) {
					locked = false;
				} else {
					locked = true;
				}
			}
			
			backgroundImageLocks[i].locked = locked;
			
			// Set unlockDisplayed to false if locked but true if unlocked:
			if (locked) {
				backgroundImageLocks [i].unlockDisplayed = false;
			} else {
				backgroundImageLocks [i].unlockDisplayed = true;
			}
			
			// check if this ImageLock is ProOnly:
			if (!playerScript.isProVersion && i > 5) {
				backgroundImageLocks[i].proOnly = true;
			} else {
				backgroundImageLocks[i].proOnly = false;
			}
		}
	}
	
	public void SaveLocks () {
		int lockValue;
		for (int i = 0; i < backgroundImageLocks.Length; i++) {
			// Saves only locked or unlocked (1 or 0); the built-in-rule code 99 is never written
			// back.
			if (backgroundImageLocks[i].locked) {
				lockValue = 1;
			} else {
				lockValue = 0;
			}
			
			PlayerPrefs.SetInt ("backgroundImageLock" + i, lockValue);
		}
	}
	
	public void UnlockBackgroundImage (int imageIndex) {				
		// Unlocking an image that is already unlocked does nothing and queues no notice.
		if (backgroundImageLocks [imageIndex].locked) {
			backgroundImageLocks [imageIndex].locked = false;
			unlockQueued = true;
			unlockDisplayDelayStartTime = Time.time;
		}
	}
	
	public void DisplayUnlockedBackgroundImage (int imageIndex) {
		backgroundImageUnlockedParent.SetActive (true);
		Image image = (Image) backgroundImageUnlockedImageObject.GetComponent (typeof(Image));
		image.sprite = backgroundImages [imageIndex];
		backgroundImageUnlockedStartTime = Time.time;
		backgroundImageUnlockedDisplaying = true;		
		backgroundImageLocks [imageIndex].unlockDisplayed = true;
	}
	
	public void UpdateChoiceLocks () {	
		for (int i = 0; i < backgroundImageLocks.Length; i++) {
			Button button = null;
			
			// A choice is disabled when it is locked or pro-only; the pro badge below is toggled
			// separately.
			if (backgroundImageLocks[i].locked || backgroundImageLocks[i].proOnly) {
				backgroundChoices[i].lockedObject.SetActive (true);				
				button = (Button) backgroundChoices[i].buttonObject.GetComponent (typeof(Button));
				button.interactable = false;
			} else {
				backgroundChoices[i].lockedObject.SetActive (false);				
				button = (Button) backgroundChoices[i].buttonObject.GetComponent (typeof(Button));
				button.interactable = true;
			}
			
			// Show ProOnlyObject if this image is locked for free users:
			if (backgroundImageLocks[i].proOnly) {
				backgroundChoices[i].proOnlyObject.SetActive (true);
			} else {
				backgroundChoices[i].proOnlyObject.SetActive (false);
			}
		}
	}
	
	public void DisplayUnlockRequirement (int choiceIndex) {		
		
		bool locked = true;
				
		unlockRequirementWindow.SetActive (true);
		requirementWindowStartTime = Time.time;
		displayingRequirementWindow = true;
		
		Text unlockRequirement = (Text) unlockRequirementObject.GetComponent (typeof(Text));
				
		// For a free user a pro-only image gets the upgrade message; otherwise the image's own
		// instructions are shown.
		if (!playerScript.isProVersion && backgroundImageLocks[choiceIndex].proOnly == locked) {
			unlockRequirement.text = "Upgrade to Chord Progression Studio PRO to unlock this background image.";
		} else {	
			unlockRequirement.text = backgroundImageLocks[choiceIndex].unlockInstructions + " to unlock this background image.";
		}
	}
}
