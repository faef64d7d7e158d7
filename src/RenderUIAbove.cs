/*
 * Renders the assigned foreground camera from inside OnGUI.
 */
using UnityEngine;

[System.Serializable]
public class RenderUIAbove : MonoBehaviour {

	public Camera foregroundCam;
	
	public virtual void OnGUI () {
		 // OnGUI also runs for layout and input events, so rendering only on Repaint avoids extra
		 // renders.
		 if (Event.current.type == EventType.Repaint) foregroundCam.Render();
	}
	
	public virtual void Main () {
	}
	
}
