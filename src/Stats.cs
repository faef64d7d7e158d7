using System;
using UnityEngine;

[Serializable]
public class Stats : MonoBehaviour {

	public bool resetAll;

	public float sceneTimeTotal;
	public float appRuntimeTotal;
	public int appTimesStarted;
	float sceneTimeSaved;

	// Use this for initialization
	public virtual void Start () {
		appRuntimeTotal = PlayerPrefs.GetFloat("appRuntimeTotal", 0);
		// The start count is raised by one here, while earlier totals are loaded as they were
		// saved.
		appTimesStarted = PlayerPrefs.GetInt("appTimesStarted", 0) + 1;
		// Reset only zeroes the fields in memory; the stored values change on the next pause or
		// quit save.
		if (resetAll){
			sceneTimeTotal = 0;
			appRuntimeTotal = 0;
			appTimesStarted = 1;
			resetAll = false;
		}
	}
	public virtual void UpdateTime (){
		sceneTimeTotal = Time.timeSinceLevelLoad - sceneTimeSaved;
	}
	public virtual void UpdateTotalTime (){
		UpdateTime();
		// Adds the time since the last save to the running total, then marks this save so the next
		// one adds only new time.
		appRuntimeTotal += sceneTimeTotal;
		sceneTimeSaved += sceneTimeTotal;
		sceneTimeTotal = 0;
	}
	public virtual void OnApplicationPause (){
		// Skips pause events during the first five seconds, which keeps startup pauses from saving
		// the totals.
		if (Time.time >= 5.0f)
		{
			UpdateTotalTime();
			PlayerPrefs.SetFloat("appRuntimeTotal", appRuntimeTotal);
			PlayerPrefs.SetInt("appTimesStarted", appTimesStarted);
			PlayerPrefs.Save();
		}
	}
	public virtual void OnApplicationQuit (){
		UpdateTotalTime();
		PlayerPrefs.SetFloat("appRuntimeTotal", appRuntimeTotal);
		PlayerPrefs.SetInt("appTimesStarted", appTimesStarted);
		PlayerPrefs.Save();
	}
}
