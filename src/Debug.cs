using UnityEngine;
using System.Collections.Generic;

public class Debug : MonoBehaviour {


	public float deltaUpdateDelay = 1;
	public float debugDuration = 8;
	
	public GUISkin mySkin;
	public GUISkin myHDSkin;
	private float HDMult;

	private float[] deltaList;
	private int deltaListIndex;
	private float lastDeltaUpdate;
	private float myDelta;
	private string myDeltaString;
	
	public Texture2D buttonIcon;
	
	private Rect debugRect;
	private bool debugOn;
	
	private float debugStartTime;
	private string debugMessage;
	private List<string> debugQueue;
	private int debugIndex;
	
	//posts a message for the debug bar, which reads it from "DebugMessage":
	public static void Log(object message) {
		PlayerPrefs.SetString("DebugMessage", "" + message);
	}
	
	void Start() {
		
		//Set the dependencies to find the HD Textures and the larger HD font skin:
		if(Screen.width >= 1600)
		{
			mySkin = myHDSkin;
		
			HDMult = 2.0f;
		}
		else
		{
			HDMult = 1.0f;
		}
		
		//Create the debug Rect:
		debugRect = new Rect(0,0,Screen.width,30*HDMult);
		
		debugQueue = new List<string>();
		debugQueue.Add("Debugger Initializing...");
		debugMessage = "Debugger Initializing...";
		
		int tempDebug = PlayerPrefs.GetInt("DebugOn",0);
		
		if(tempDebug == 1)
		debugOn = true;
		
		debugStartTime = Time.time;
		
		deltaList = new float[30];
		
	}
	
	void Update() {
		
		if(debugOn)
		{
			//record the time in the delta array:
			deltaList[deltaListIndex] = Time.deltaTime;
			deltaListIndex++;
			// Wraps the 30-slot ring buffer so the average always covers the last 30 frames.
			if(deltaListIndex >= deltaList.Length) deltaListIndex = 0;	
			
			//if enough time has passed
			if(Time.time > lastDeltaUpdate + deltaUpdateDelay)
			{	
				//loop through the delta array to get the total average:
				float tempTotal = 0;	
				for(int i = 0; i<deltaList.Length; i++) 
				{	
					tempTotal += deltaList[i];	
				}
			
				//find the average
				myDelta = tempTotal / deltaList.Length;	
				//floor it to 4 decimal places
				myDelta = Mathf.Floor(myDelta *10000)/ 10000;
				//turn it into a string for display
				myDeltaString = "" + myDelta;
			
				//add zeroes to the end to make sizes the same:
				int numZeroesToAdd = 6 - myDeltaString.Length;
				for(int i = 0; i < numZeroesToAdd; i++) myDeltaString += "0";
				
				//record the time of the last update:
				lastDeltaUpdate = Time.time;	
				
			}
		
			//find out what the debug string is:
			string tempDebugString = PlayerPrefs.GetString("DebugMessage","Debugger Initializing...");
		
			// Only messages not already queued are added, so a repeated PlayerPrefs message is
			// shown once.
			bool debugFound = false;
		
			//loop through the debug queue
			for(int i=0;i<debugQueue.Count;i++)
			{
				//if the debug is found in the queue
				if(tempDebugString == debugQueue[i])
				debugFound = true;
			}
		
			//if the debug string is not found in the queue:
			if(debugFound == false)
			{
				debugQueue.Add (tempDebugString);
			}
		
		
			//if the debug time has expired
			if(Time.time > debugStartTime + debugDuration)
			{
				//if there are more debugs in the queue
				if(debugQueue.Count > debugIndex + 1)
				{
					debugIndex++;	
					debugMessage = debugQueue[debugIndex];
					debugStartTime = Time.time;
				}
				else
				{
					debugMessage = "";
				}
			}
		}
		
		//update the debug on state:
		int thisDebug = 0;
		if(debugOn == true)
		thisDebug = 1;	
		
		// PlayerPrefs wins over the local flag, so another script can toggle the bar by writing
		// "DebugOn".
		thisDebug = PlayerPrefs.GetInt("DebugOn",thisDebug);
		
		bool debugState = false;
		if(thisDebug == 1) debugState = true;
		
		if(debugOn != debugState)
		{
			debugOn = debugState;
			// Restarting the timer on enable gives the current message a full debugDuration.
			if(debugOn == true)
			debugStartTime = Time.time;
		}
		
		
	}

	void OnGUI() {
		
		GUI.skin = mySkin;
		
		if(debugOn)
		debugRect = GUILayout.Window(-10,debugRect, DrawDebugWindow, "", "BlankWindow");
		
		
	}
	
	
	//this window appears IF the debug game object exists awaiting debugs to display.
	void DrawDebugWindow(int windowID) {
		
		GUILayout.BeginHorizontal();
		
		//show all the debugs
		if(GUILayout.Button(buttonIcon,"BlankWindow",GUILayout.Width(28*HDMult), GUILayout.Height(28*HDMult)))
		{
			// The icon button replays the queue from its first entry.
			debugIndex = 0;
			debugMessage = debugQueue[debugIndex];
			debugStartTime = Time.time;
		}
		
		GUILayout.Space(10*HDMult);
		
		GUILayout.Label(debugMessage,"DebugText");
		
		GUILayout.FlexibleSpace();
		
		GUILayout.Label("" + Time.timeScale + " : " + myDeltaString ,"DebugTextRight");
		
		GUILayout.EndHorizontal();
		
	}
	
	void OnApplicationPause()
	{
		//the escape button at the beginning of the level will register so we don't need these level saves to go through until at least 1/2 second after the level has loaded.
		if(Time.time > 0.5f)
		{	
			//Save debug state to file:
			int tempDebug = 0;
			if(debugOn == true)
			tempDebug = 1;
			
			PlayerPrefs.SetInt("DebugOn",tempDebug);	
		}
	}
	
	
	void OnApplicationQuit()
	{
		
		//Save debug state to file:
		int tempDebug = 0;
		if(debugOn == true)
		tempDebug = 1;
		
		PlayerPrefs.SetInt("DebugOn",tempDebug);	
		
	}
		
}
