using System;
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

[Serializable]
public class TitleController : MonoBehaviour {

	public bool resetPlayerPrefs;
	bool isLoading;
	string percentLoaded;
	public int autoLoad;

	public TitleController (){
		percentLoaded = "0";
	}
	// Use this for initialization
	public virtual void Start () {
		if (resetPlayerPrefs)
		{ PlayerPrefs.DeleteAll();
		}
		// Set in Start, so loading waits until the intro AudioSource stops playing.
		autoLoad = 1;
	}
	public virtual IEnumerator LoadStudio (){
		yield return new WaitForEndOfFrame();
		SceneManager.LoadScene(1);
	}
	// Update is called once per frame
	public virtual void Update () {
		// Loading starts once, when the intro stops.
		if (autoLoad == 1 && !isLoading && GetComponent<AudioSource>().isPlaying == false)
		{ isLoading = true;
			StartCoroutine(LoadStudio());
		}
	}
}
