/*
 * Opens a full-screen promo window on a delay that grows each time it is shown. Start loads the
 * stored view count and centers the window. Update arms a timer while the window is closed, and
 * opens the window once the delay passes and "isPlaying" is 0. OnGUI draws the window only while
 * isOn is set.
 */
using UnityEngine;

public class FretMasterAdController : MonoBehaviour {

	private Help helpScript;
	
	public bool reset;
	
	public bool isOn;
	public int timesViewed;
	
	public bool waitingToShow;
	private float viewDelayStart;
	public float viewDelay;
	public float currentViewDelay;
		
	public GUISkin mySkin;
	public GUISkin myHDSkin;
	
	public float HDMult;
	
	public Rect adRect;
	
	public Texture2D adTexture;
	
	void Start() {
		
		helpScript = GameObject.FindWithTag("Help").GetComponent<Help>();
		
		// Zeroing the count before it is read below restarts the delay growth.
		if(reset == true)
		PlayerPrefs.SetInt("FretMasterAdTimesViewed", 0);
		
		timesViewed = PlayerPrefs.GetInt("FretMasterAdTimesViewed",0);
		
		if(Screen.width >= 1600)
		{
			HDMult = 2;	
			mySkin = myHDSkin;
		}
		else
		{
			HDMult = 1;	
		}
		
		// This centers the window, which is 800x480 at HDMult 1 and 1600x960 at HDMult 2.
		adRect = new Rect(Screen.width*0.5f - 800*HDMult*0.5f, Screen.height*0.5f - 480*HDMult*0.5f, 800*HDMult, 480*HDMult);
		
	}
	
	void Update()
	{
		if(isOn == false)
		{
			if(waitingToShow == false)
			{
				waitingToShow = true;
				viewDelayStart = Time.time;
				// With viewDelay 60 and timesViewed 2, the delay is 60+120=180 seconds, capped at
				// 360.
				currentViewDelay = viewDelay + (viewDelay*timesViewed);	
				if(currentViewDelay > 360) currentViewDelay = 360;
				
			}
			else
			{
				if(Time.time >= viewDelayStart + currentViewDelay)
				{
					int isPlaying = PlayerPrefs.GetInt("isPlaying",0);
					
					if(isPlaying == 0)
					{
						OpenAdWindow(true);
						waitingToShow = false;
						timesViewed += 1;
						PlayerPrefs.SetInt("FretMasterAdTimesViewed", timesViewed);
					}
					else
					{
						// During play the deadline moves out by viewDelay, because viewDelayStart
						// is kept.
						currentViewDelay += viewDelay;
					}
					
				}
			}
			
		}
		
	}
	
	public void OpenAdWindow(bool shouldOpen)
	{
		if(shouldOpen == true)
		{
			isOn = true;
		}
		else
		{	
			isOn = false;
		}
	}
	
	public void GoToFretMasterAppPage()
	{
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.fretmasterfree");
		OpenAdWindow(false);		
	}
	
	//-----------GUI:
	
	public void OnGUI()
	{
		GUI.skin = mySkin;
		
		if(isOn)
		adRect = GUILayout.Window(1101,adRect, DrawAdWindow, "","BlankWindow");
	}
	
	public void DrawAdWindow(int windowID)
	{
		GUILayout.Label(adTexture, GUILayout.Width(800*HDMult), GUILayout.Height(480*HDMult));
		
		// The negative space lifts the buttons up over the bottom of the image.
		GUILayout.Space(-110*HDMult);
		GUILayout.BeginHorizontal();
		
		GUILayout.FlexibleSpace();
		
		if(GUILayout.Button(" Learn More")) 
		{
			GoToFretMasterAppPage();
		}
		
		GUILayout.Space(70*HDMult);
		
		GUILayout.BeginVertical();
		GUILayout.Space(5*HDMult);
		if(GUILayout.Button(" Skip", "RedButtonSmall"))
		{
			OpenAdWindow(false);
		}
		GUILayout.EndVertical();

		GUILayout.Space(95*HDMult);
		GUILayout.EndHorizontal();
	}
	
}
