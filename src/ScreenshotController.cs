using System;
using UnityEngine;

[Serializable]
public class ScreenshotController : MonoBehaviour {



	public int numberOfScreenshots;
	
	// Use this for initialization
	public virtual void Start () {
		
	}
	
	// Update is called once per frame
	public virtual void Update () {
		if (Input.GetKeyDown("f8"))
		{
			// The name uses the count plus one, so the first capture is CPS_Screenshot1.png; the
			// count is not saved, so a new session overwrites earlier files.
			Application.CaptureScreenshot(("CPS_Screenshot" + (numberOfScreenshots + 1)) + ".png", 1);
			++numberOfScreenshots;
			print("Taking Screenshot " + numberOfScreenshots);
		}
	}
}
