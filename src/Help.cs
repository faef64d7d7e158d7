using UnityEngine;
using System;

/// <summary>
/// Drives the version splash and the staged tip tutorial, and passes all state to and from other
/// scripts through PlayerPrefs flags polled each frame.
/// </summary>
public class Help : MonoBehaviour {

	//GUISkin references
	public GUISkin mySkin;
	public GUISkin myHDSkin;
	
	//vars describing the version, whats new in the update, and special thanks information
	public float buildVersion = 1.00f;
	public string[] whatsNewList;
	public string comingSoon;
	public string[] specialThanks;
	float lastVersion;
	
	float HDMult; // a multiplier used to create defined elements that work both in low (sd 320 x 520) and high (hd 640x1040) resolutions
	
	float sceneStartTime, showSplashTime; // variables that let us keep track of elapsed time for splash and help panels
	public float splashCountdown = 4.0f; // time to wait before showing splash panel
	public float splashDuration = 40.0f; //time to show splash panel before advancing to main menu
	public float splashScrollCountdown = 3.0f; // time to wait before showing scroll panel
	public float splashScrollDuration = 40.0f; //time to show scroll panel before advancing to main menu
	public float splashScrollSpeed = 10.0f; //the scroll speed of the scroll panel

	bool splashTriggered = false, showSplash = false, showSplashOverride = false; // booleans that show hide controls
	public bool resetTipsOnStart = false;
	
	Rect splashRect; // rect to cover all screen space
	Vector2 splashScrollPos; //vector 2 to save our scroll position;
	bool splashScrollDone = false;
	
//HELP & TUTORIAL SECITON	
	//tipState iterates when the prefs assoicated with each state are acheived
	//stateZero = new user, tap on tips to get used to following on
	//stateOne = plays progression (isPlaying, still viewed, but also not editPanel open)
	//stateTwo = sound option menu open
	//stateThree = chordMenu is open
	//stateFour = filterMenu is open
	//stateFive = custom chord menu is open
	//stateSix = drum editor open
	
	//tipsEnabled shuts off tips after user has successfully completed architecture
	public int tipsEnabled = 0;
	int tipState = 0;
	Tip currentTip;
	public float tipTimeout = 30.0f;
	public float tipIntermission = 4.0f;
	
	Rect tipRect; //normal tip markers
	
	bool tipVisible = false; // booleans that manage tips
	
	float tipStartTime, tipEndTime;
	
	Rect screenRect;
	public Rect[] arrowRects; //arrow markers
	
	bool showArrows;
	float arrowStartTime, arrowEndTime;
	public float arrowOnDelay = 2.00f;
	public float arrowOffDelay = 0.5f; 
	
	
	[Serializable]
	public class Arrow{
		public Texture2D graphic; 
		public Vector2 offset;
		public int anchor;
	}
	
	
	[Serializable]
	public class Tip{
		public string name;
		public int index;
		[NonSerialized]
		public int viewed;
		public string text;
		
		public Vector2 textOffset;
		
		public Arrow[] arrowList;
	}
	
	public Tip[] tipList;
	
	
	//each of the below allows groups of tips (most of which are in the tipList array), based
	//on their index, making it easier to open menus as the player needs it, but still have the
	//tips organized in one array to edit easily.
	public int[] stateZeroList;
	public int[] stateOneList;
	public int[] stateTwoList;
	public int[] stateThreeList;
	public int[] stateFourList;
	public int[] stateFiveList;
	public int[] stateSixList;
	
	int stateZeroDone = 0, stateOneDone = 0, stateTwoDone = 0, stateThreeDone = 0, stateFourDone = 0, stateFiveDone = 0, stateSixDone = 0;
	
	void Start () {
		sceneStartTime = Time.time;

		// A missing key reads as 0.32, so a first install differs from buildVersion and sees the
		// splash.
		lastVersion = PlayerPrefs.GetFloat("buildVersion", 0.32f); //0.32 is version number of last version we see that used the help layer

		// Screens 1600 pixels wide or more use the HD skin and double every fixed size.
		if(Screen.width >= 1600){ // compare gui setup to screen width to determine whether we're using a high resolution or not
			HDMult = 2; // set the multiplier for defined GUIElements to be double sized
			mySkin = myHDSkin; // set the skin to the high resolution skin
		}
		else{
			HDMult = 1; // set the multiplier for defined elements to be 1 (double of 1 is 1)
		}
		
		if(PlayerPrefs.GetInt("tipToggle", 1) == 1){
			tipsEnabled = 1;
		}
		else {
			tipsEnabled = 0;
		}
		
		stateZeroDone = PlayerPrefs.GetInt("stateZeroDone", 0);
		stateOneDone = PlayerPrefs.GetInt("stateOneDone", 0);
		stateTwoDone = PlayerPrefs.GetInt("stateTwoDone", 0);
		stateThreeDone = PlayerPrefs.GetInt("stateThreeDone", 0);
		stateFourDone = PlayerPrefs.GetInt("stateFourDone", 0);
		
		// viewed is NonSerialized, so it comes only from prefs keyed by array position; reordering
		// tipList shifts saved progress.
		for(int i = 0; i < tipList.Length; i++){
			tipList[i].viewed = PlayerPrefs.GetInt("tipViewed" + i, 0);
		}
		
		if(resetTipsOnStart){
			PlayerPrefs.SetInt("resetTips", 1);
		}
		
		tipEndTime = Time.time;
		
		splashRect = new Rect(Screen.width * 0.5f - 256 * HDMult, Screen.height * 0.5f - 200 * HDMult, 512 * HDMult, 400 * HDMult); // start with rect solution, then adjust to dead center
		tipRect = new Rect(Screen.width * 0.5f - 256 * HDMult, Screen.height * 0.5f - 70 * HDMult, 512 * HDMult, 140 * HDMult);
		
		screenRect = new Rect(0, 0, Screen.width, Screen.height);
		
		// Runs once per install: sets resetTips so all tip progress is cleared on the first run
		// where this key is missing.
		int resetTipSw = PlayerPrefs.GetInt("0.40SpecificsDone", 0); //organization
		if(resetTipSw == 0){
			PlayerPrefs.SetInt("resetTips", 1);
			PlayerPrefs.SetInt("0.40SpecificsDone", 1);
		}
	}
	
	void Update () {
	
		// Another script asks for the splash by setting this flag; resetting sceneStartTime
		// restarts the whole splash timeline, and the early return skips this frame's tip logic.
		if(PlayerPrefs.GetInt("showSplashNow", 0) == 1){
			showSplash = true;
			showSplashTime = Time.time;
			splashScrollDone = false;
			sceneStartTime = Time.time;
			PlayerPrefs.SetInt("showSplashNow", 0);
			return;
		}
		
		//detect if any of the windows are open, and if we should disable any current tips if so
		int editSw = PlayerPrefs.GetInt("playerWindowOpen", 0);
		int chordSw = PlayerPrefs.GetInt("chordWindowOpen", 0);
		int drumSw = PlayerPrefs.GetInt("DrumWindowOpen", 0);
		int progSw = PlayerPrefs.GetInt("chordProgressionWindowOpen", 0);
		int chordMenuSw = PlayerPrefs.GetInt("chordMenuOpen", 0);
		int filterSw = PlayerPrefs.GetInt("filterWindowOpen", 0);

		
		// Tips of states zero and one are hidden while any editor window is open; later states
		// belong to those windows and stay up.
		if(editSw == 1 || chordSw == 1 || drumSw == 1 || progSw == 1 || chordMenuSw == 1 || filterSw == 1){
			PlayerPrefs.SetInt("windowsOpen", 1);
			if(tipState == 0 || tipState == 1){
				tipVisible = false;
				tipEndTime = Time.time;
			}
		}
		else{
			PlayerPrefs.SetInt("windowsOpen", 0);
		}
		
		//slide our scroll window down gradually
		if(!splashScrollDone) {
			// Runs once: after splashCountdown, the splash shows only if the saved version differs
			// from buildVersion.
			if (Time.time > sceneStartTime + splashCountdown && !splashTriggered){
				if(lastVersion != buildVersion || showSplashOverride){
					showSplash = true;
					showSplashTime = Time.time;
				}
				else {
					showSplash = false;
					splashScrollDone = true;
				}
				//turn off our splash panel draw and Screen, and set bool to current
				splashTriggered = true;
				showSplashOverride = false;
			}
			
			if (Time.time < showSplashTime + splashScrollCountdown){
				splashScrollPos.y = 0;
			}
			
			// Scrolling starts splashScrollCountdown seconds after the splash opens; e.g. at speed
			// 10 on HD (x2) it moves 20 pixels per second.
			if (Time.time > showSplashTime + splashScrollCountdown && Time.time < showSplashTime + splashScrollDuration){
				splashScrollPos.y += Time.deltaTime * splashScrollSpeed * HDMult;
			}
			
			if (Time.time > showSplashTime + splashScrollDuration){
				splashScrollDone = true;
				splashScrollPos.y = 0;
			}
		}
		
		//allow the player to hide the splash panel by tapping, and advance to main menu with the
		//appropriate screen size splash pane
		if(showSplash){
			if((Input.touchCount > 0 && Input.touches[0].phase == TouchPhase.Began) || Input.GetMouseButtonUp(0)){
				showSplash = false;
				tipEndTime = Time.time; // so the tip timer kicks in immediately after closing
			}
		}
		
		//turn off the splash panel (that's covering everything) after it's shown for awhile
		if (Time.time > sceneStartTime + splashCountdown + splashDuration || (Time.time > sceneStartTime + splashCountdown && !showSplash)){
			if(showSplash){
				showSplash = false; // so we don't get any errors
				tipEndTime = Time.time;
			}
			else{
				// The reset waits for the intermission after the splash closes, so it never clears
				// tips while the splash is up.
				if(Time.time > tipEndTime + tipIntermission && PlayerPrefs.GetInt("resetTips", 0) == 1){
					PlayerPrefs.SetInt("tipToggle", 1);
					tipsEnabled = 1;
					stateZeroDone = 0;
					stateOneDone = 0;
					stateTwoDone = 0;
					stateThreeDone = 0;
					stateFourDone = 0;
					stateFiveDone = 0;
					stateSixDone = 0;
					for(int x = 0; x < tipList.Length; x++){
						tipList[x].viewed = 0;
						PlayerPrefs.SetInt("tipViewed" + x, 0);
					}
					tipEndTime = Time.time;
					PlayerPrefs.SetInt("resetTips", 0);
				}
				
				// While tips are off, this only listens for tipToggle coming back on; no state or
				// tip logic runs.
				if(tipsEnabled == 0){
					if(Time.time > tipEndTime + tipIntermission && PlayerPrefs.GetInt("tipToggle", 0) == 1){
						tipsEnabled = 1;
					}
					return;
				}
				SetState(); //tip state defines what point in the game is, and hence what tips should show
				if(!tipVisible){
					// A tap while no tip is shown restarts the intermission, so tips wait until
					// the user stops touching.
					if(Input.touchCount > 0 && Input.touches[0].phase == TouchPhase.Began){
						tipEndTime = Time.time;
					}
					if(Time.time > tipEndTime + tipIntermission){
						//roll the tip animation, first setting all appropriate values. if we return with
						//state = 99, then there are no more tips to show
						
						SetTip();
						
						if(tipState != 99){
							tipVisible = true;
							tipStartTime = Time.time;
						}
					
					}
				}
				else{
					//turn off the tip after its run, or if the player has completed the step the tip describes
					if(Time.time > tipStartTime + tipTimeout || (Input.touchCount > 0 && Input.touches[0].phase == TouchPhase.Began)){
						// Matches on the index field, so every tipList entry sharing that index is
						// marked viewed together.
						for(int x = 0; x < tipList.Length; x++){
							if(currentTip.index == tipList[x].index){
								tipList[x].viewed = 1;
								PlayerPrefs.SetInt("tipViewed" + x, 1);
							}
						}
						tipVisible = false;
						tipEndTime = Time.time;
					}
					
					// Arrows blink: on for arrowOnDelay seconds, off for arrowOffDelay seconds,
					// only while a tip is visible.
					if(showArrows){
						if(Time.time > arrowStartTime + arrowOnDelay){
							arrowEndTime = Time.time;
							showArrows = false;
						}
					}
					else{
						if(Time.time > arrowEndTime + arrowOffDelay){
							arrowStartTime = Time.time;
							showArrows = true;
						}
					}
				}
			}
		}
		
	}
	
	void SetState(){
		int lastState = tipState;
		
		// Only when all seven states are done are tips switched off for good; states five and six
		// are never loaded from or saved to prefs, so after a restart this stays false.
		if(stateZeroDone == 1 && stateOneDone == 1 && stateTwoDone == 1 && stateThreeDone == 1 && stateFourDone == 1 && stateFiveDone == 1 && stateSixDone == 1){
			tipState = 99;
			tipsEnabled = 0;
		}
		
		//check to see if we can proceed onto our next state
		int prefEditSw = PlayerPrefs.GetInt("playerWindowOpen", 0);
		int prefChordSw = PlayerPrefs.GetInt("chordWindowOpen", 0);
		int prefDrumSw = PlayerPrefs.GetInt("DrumWindowOpen", 0);
		int prefPlaySw = PlayerPrefs.GetInt("isPlaying", 0);
		int prefProgSw = PlayerPrefs.GetInt("chordProgressionWindowOpen", 0);
		int prefChordMenuSw = PlayerPrefs.GetInt("chordMenuOpen", 0);
		int prefFilterSw = PlayerPrefs.GetInt("filterWindowOpen", 0);
		int prefCustomSw = PlayerPrefs.GetInt("customChordWindowOpen", 0);
		int prefEditorSw = PlayerPrefs.GetInt("drumEditorOpen", 0);
		
		// Setting 99 here has no lasting effect because tipState is reset to 0 just below; only
		// the tipEndTime restart survives.
		if(prefEditSw == 1 || prefChordSw == 1 || prefDrumSw == 1){ //conflict with tips check, so take precedence
			tipState = 99; //close tips
			tipEndTime = Time.time; //tip intermission timer from last viewing to resume
		}
		
		//default for tip state is 0 for a new player
		tipState = 0;
		//proceed to next iteration, state one, if stateOne requirement is fulfilled
		if(prefPlaySw == 1 && prefProgSw == 0 && prefEditorSw == 0){
			if(stateOneDone == 0){
				tipState = 1;
			}
			else{
				tipState = 99;
			}
		}
		if(prefProgSw == 1){
			if(stateTwoDone == 0){
				tipState = 2;
			}
			else{
				tipState = 99;
			}
		}
		if(prefChordMenuSw == 1){
			if(stateThreeDone == 0){
				tipState = 3;
			}
			else {
				tipState = 99;
			}
		}
		if(prefFilterSw == 1){
			if(stateFourDone == 0){
				tipState = 4;
			}
			else {
				tipState = 99;
			}
		}
		if(prefCustomSw == 1){
			if(stateFiveDone == 0){
				tipState = 5;
			}
			else{
				tipState = 99;
			}
		}
		if(prefEditorSw == 1){
			if(stateSixDone == 0){
				tipState = 6;
			}
			else{
				tipState = 99;
			}
		}
		// State zero ends as 99 once its tips are done, so an idle main screen shows nothing more.
		if(tipState == 0 && stateZeroDone == 1){ //no more tips to show
			tipState = 99;
		}
		
		// Any state change hides the current tip and restarts the intermission, so a tip never
		// carries over into another editor.
		if(tipState != lastState){
			tipEndTime = Time.time;
			tipVisible = false;
		}
 	}
	
	/// <summary>
	/// Chooses the next unviewed tip for the current state; sets tipState to 99 when none is left,
	/// which Update reads to keep the tip hidden.
	/// </summary>
	void SetTip(){
		//check to see that our tip is turned on
		if (PlayerPrefs.GetInt("tipToggle", 1) == 0){
			tipsEnabled = 0;
			tipState = 99;
			tipVisible = false;
			tipEndTime = Time.time;
			return;
		}
		
		//find our next appropriate unviewed tip 
		bool stateDone = true;
		if(tipState == 0){ //stateZero
			for(int i = 0; i < stateZeroList.Length; i++){
				for(int arrayIter = 0; arrayIter < tipList.Length; arrayIter++){
					if(stateZeroList[i] == tipList[arrayIter].index && tipList[arrayIter].viewed == 0){
						currentTip = tipList[arrayIter];
						// Setting both counters to their lengths ends both loops, so the first
						// unviewed tip in list order is picked.
						i = stateZeroList.Length; arrayIter = tipList.Length; // break out of loops
						stateDone = false;
					}
				}
			}
			if(stateDone){
				stateZeroDone = 1;
				tipState = 99;
				tipVisible = false;
				tipEndTime = Time.time;
			}
		}
		
		// Each block resets stateDone and retests tipState, which a block above may have just set
		// to 99, so at most one state is handled per call.
		stateDone = true;
		if(tipState == 1){ //stateOne
			for(int i = 0; i < stateOneList.Length; i++){
				for(int arrayIter = 0; arrayIter < tipList.Length; arrayIter++){
					if(stateOneList[i] == tipList[arrayIter].index && tipList[arrayIter].viewed == 0){
						currentTip = tipList[arrayIter];
						i = stateOneList.Length; arrayIter = tipList.Length; // break out of loops
						stateDone = false;
					}
				}
			}
			if(stateDone){
				stateOneDone = 1;
				tipState = 99;
				tipVisible = false;
				tipEndTime = Time.time;
			}
		}
		
		stateDone = true;
		if(tipState == 2){ //stateTwo
			for(int i = 0; i < stateTwoList.Length; i++){
				for(int arrayIter = 0; arrayIter < tipList.Length; arrayIter++){
					if(stateTwoList[i] == tipList[arrayIter].index && tipList[arrayIter].viewed == 0){
						currentTip = tipList[arrayIter];
						i = stateTwoList.Length; arrayIter = tipList.Length; // break out of loops
						stateDone = false;
					}
				}
			}
			if(stateDone){
				stateTwoDone = 1;
				tipState = 99;
				tipVisible = false;
				tipEndTime = Time.time;
			}
		}

		stateDone = true;
		bool waitingForCustomChords = false;
		if(tipState == 3){ //stateThree
			for(int i = 0; i < stateThreeList.Length; i++){
				for(int arrayIter = 0; arrayIter < tipList.Length; arrayIter++){
					if(stateThreeList[i] == tipList[arrayIter].index && tipList[arrayIter].viewed == 0){
						// This compares the position in tipList, not the tip's index field, so
						// reordering tipList changes which tip waits for custom chords.
						if(arrayIter != 12 || PlayerPrefs.GetInt("numberOfCustomChords", 0) > 0){ // tip 12 only shows once there are custom chords
							currentTip = tipList[arrayIter];
							i = stateThreeList.Length; arrayIter = tipList.Length; // break out of loops
							stateDone = false;
						}
						else waitingForCustomChords = true;
					}
				}
			}
			// If tip 12 is the only unviewed one and there are no custom chords, the state is
			// not marked done, so tip 12 shows once there are custom chords.
			if(stateDone){
				if(!waitingForCustomChords) stateThreeDone = 1;
				tipState = 99;
				tipVisible = false;
				tipEndTime = Time.time;
			}
		}
		
		stateDone = true;
		if(tipState == 4){ //stateFour
			for(int i = 0; i < stateFourList.Length; i++){
				for(int arrayIter = 0; arrayIter < tipList.Length; arrayIter++){
					if(stateFourList[i] == tipList[arrayIter].index && tipList[arrayIter].viewed == 0){
						currentTip = tipList[arrayIter];
						i = stateFourList.Length; arrayIter = tipList.Length; // break out of loops
						stateDone = false;
					}
				}
			}
			if(stateDone){
				stateFourDone = 1;
				tipState = 99;
				tipVisible = false;
				tipEndTime = Time.time;
			}
		}
		
		stateDone = true;
		if(tipState == 5){ //stateFive
			for(int i = 0; i < stateFiveList.Length; i++){
				for(int arrayIter = 0; arrayIter < tipList.Length; arrayIter++){
					if(stateFiveList[i] == tipList[arrayIter].index && tipList[arrayIter].viewed == 0){
						currentTip = tipList[arrayIter];
						i = stateFiveList.Length; arrayIter = tipList.Length; // break out of loops
						stateDone = false;
					}
				}
			}
			if(stateDone){
				stateFiveDone = 1;
				tipState = 99;
				tipVisible = false;
				tipEndTime = Time.time;
			}
		}

		stateDone = true;
		if(tipState == 6){ //stateSix
			for(int i = 0; i < stateSixList.Length; i++){
				for(int arrayIter = 0; arrayIter < tipList.Length; arrayIter++){
					if(stateSixList[i] == tipList[arrayIter].index && tipList[arrayIter].viewed == 0){
						currentTip = tipList[arrayIter];
						i = stateSixList.Length; arrayIter = tipList.Length; // break out of loops
						stateDone = false;
					}
				}
			}
			if(stateDone){
				stateSixDone = 1;
				tipState = 99;
				tipVisible = false;
				tipEndTime = Time.time;
			}
		}
	
	}
	
	/// <summary>
	/// Rebuilt every OnGUI so placement follows the current screen size; arrowRects must be at
	/// least as long as the tip's arrowList.
	/// </summary>
	void SetTipRects(){
		tipRect = new Rect(Screen.width * 0.5f - 256 * HDMult, Screen.height * 0.5f - 70 * HDMult, 512 * HDMult, 140 * HDMult);
		tipRect.x += (currentTip.textOffset.x * HDMult);
		tipRect.y += (currentTip.textOffset.y * HDMult);
		
		for (int i = 0; i < currentTip.arrowList.Length; i++){
			if(currentTip.arrowList[i].anchor == 0){ // 0 = Top Left
				arrowRects[i] = new Rect(0, 0, 64, 64);
			}
			if(currentTip.arrowList[i].anchor == 1){ // 1 = Top Right
				// Right and bottom anchors start at the screen edge, so their offsets must be
				// negative to bring the 64 pixel arrow into view.
				arrowRects[i] = new Rect(Screen.width, 0, 64, 64);
			}
			if(currentTip.arrowList[i].anchor == 2){ // 2 = Bottom Left
				arrowRects[i] = new Rect(0, Screen.height, 64, 64);
			}
			if(currentTip.arrowList[i].anchor == 3){ // 3 = Bottom Right
				arrowRects[i] = new Rect(Screen.width, Screen.height, 64, 64);
			}
			if(currentTip.arrowList[i].anchor == 4){ // 4 = Center
				arrowRects[i] = new Rect(Screen.width * 0.5f, Screen.height * 0.5f, 64, 64);
			}
			arrowRects[i].x += (currentTip.arrowList[i].offset.x * HDMult);
			arrowRects[i].y += (currentTip.arrowList[i].offset.y * HDMult);
		}
	}
	
	/// <summary>
	/// Only states zero to four are saved here; five and six do not persist.
	/// </summary>
	void OnApplicationPause(){ //update our prefs if we pause our app 
	
		// Pausing within 3 seconds of scene start skips saving.
		if(Time.time < sceneStartTime + 3){ // so we can click the app above it, and it will supress error messages
			return;
		}

		// Saving buildVersion here is what stops the splash from showing again on the next launch.
		PlayerPrefs.SetFloat("buildVersion", buildVersion);
		PlayerPrefs.SetInt("stateZeroDone", stateZeroDone);
		PlayerPrefs.SetInt("stateOneDone", stateOneDone);
		PlayerPrefs.SetInt("stateTwoDone", stateTwoDone);
		PlayerPrefs.SetInt("stateThreeDone", stateThreeDone);
		PlayerPrefs.SetInt("stateFourDone", stateFourDone);
		PlayerPrefs.SetInt("tipsEnabled", tipsEnabled);
		PlayerPrefs.Save (); // save locally
	}
	
	void OnApplicationQuit(){ //update our prefs if we quit our app 
		PlayerPrefs.SetFloat("buildVersion", buildVersion);
		PlayerPrefs.SetInt("stateZeroDone", stateZeroDone);
		PlayerPrefs.SetInt("stateOneDone", stateOneDone);
		PlayerPrefs.SetInt("stateTwoDone", stateTwoDone);
		PlayerPrefs.SetInt("stateThreeDone", stateThreeDone);
		PlayerPrefs.SetInt("stateFourDone", stateFourDone);
		PlayerPrefs.SetInt("tipsEnabled", tipsEnabled);
		PlayerPrefs.Save (); // save locally
	}
	
	void OnGUI(){
	
		//change a Skin between the low and high resolution skin
		if(HDMult == 1){
			GUI.skin = mySkin;
		}
		else{
			GUI.skin = myHDSkin;
		}
	
	//SPLASH PANEL DESIGN SECTION
		//draw the splash window if it is still on
		if(showSplash){	
			// Window IDs 701 to 703 must stay unique among all GUI windows in the scene.
			splashRect = GUILayout.Window(701, splashRect, DrawSplashWindow, "Welcome to Chord Progression Studio!", "Window");
		}
		
		if(tipVisible){
			SetTipRects();
			tipRect = GUILayout.Window(702, tipRect, DrawTipWindow, currentTip.name, "TipWindow");
			if (currentTip.arrowList.Length > 0 ){
				// The arrow window spans the whole screen so arrow positions are in screen
				// coordinates.
				screenRect = GUILayout.Window(703, screenRect, DrawArrows, string.Empty, "BlankWindow");
			}
		}
		
	}
	
	//method for formatting our splash panel that covers the screen every time a new version is released
	void DrawSplashWindow(int windowID){
		
		GUILayout.Space(18 * HDMult);
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		string tempStr = "" + buildVersion;
		// Float to string drops a trailing zero, so 1.00 prints as "1"; a single character gets
		// ".0" appended.
		if(tempStr.Length < 2){ //fix to show "1.0" instead of "1"
			tempStr += ".0";
		}
		GUILayout.Label("Version " + tempStr + "  (free)", "SplashTextSmall"); // Build Version
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		
		GUILayout.Space(20 * HDMult);
		GUILayout.Label("A place for you to create, practice, and experiment with your own chord progressions.", "SplashTextLarge");
		GUILayout.Space(25 * HDMult);
		
		//whats new section
		splashScrollPos = GUILayout.BeginScrollView(splashScrollPos);
		GUILayout.Space(20 * HDMult);
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		GUILayout.Label("LATEST UPDATES:", "SplashText");
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
			GUILayout.Space(6 * HDMult);
		
		if(whatsNewList.Length >= 1){ //keep space open if no version news
			for(int i = 0; i < whatsNewList.Length; i++){ // format each "whatsNew" element as its own label, so editing is easy
				GUILayout.Space(6 * HDMult);
				GUILayout.BeginHorizontal();
				GUILayout.FlexibleSpace();
				GUILayout.Label(whatsNewList[i], "SplashText");
				GUILayout.FlexibleSpace();
				GUILayout.EndHorizontal();
			}
		}
		
		GUILayout.Space(60 * HDMult);
		for(int i = 0; i < specialThanks.Length; i++){
			GUILayout.Space(20 * HDMult);
			GUILayout.BeginHorizontal();
			GUILayout.FlexibleSpace();
			GUILayout.Label("SPECIAL THANKS:\n" + specialThanks[i], "SplashText");
			GUILayout.FlexibleSpace();
			GUILayout.EndHorizontal();
		}
		
		GUILayout.Space(80 * HDMult);
		GUILayout.Label("If you have any comments or suggestions, please contact the dev team at feedback@chordstudio.example", "SplashText");
		GUILayout.Space(40 * HDMult);
		
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		GUILayout.Label("(C) 2015  Sample Developer", "SplashText");
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		GUILayout.Space(30 * HDMult); // leave some space at the end of our scroll
		GUILayout.EndScrollView();
	}
	
	void DrawTipWindow(int windowID){
		GUILayout.Space(35 * HDMult);
		GUILayout.Label(currentTip.text, "SplashText");
	}

	void DrawArrows(int windowID){
		if(showArrows){
			float arrowsBottom = 0;
			for(int i = 0; i < currentTip.arrowList.Length; i++){
				// Spaces stack in the layout, so each arrow's space is counted from the bottom of the
				// one before it, which places it at its own y from the top.
				GUILayout.Space(arrowRects[i].y - arrowsBottom);
				GUILayout.BeginHorizontal();
				GUILayout.Space(arrowRects[i].x);
				GUILayout.Label(currentTip.arrowList[i].graphic, GUILayout.Width(64 * HDMult), GUILayout.Height(64 * HDMult));
				GUILayout.EndHorizontal();
				arrowsBottom = arrowRects[i].y + 64 * HDMult;
			}
		}
	}
}
