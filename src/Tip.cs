/*
 * One tip's state, window and viewed flag, which starts at 0.
 */
using System;
using UnityEngine;

[Serializable]
public class Tip {
	public string name;
	public int state;
	public GameObject windowObject;
	public int viewed;

	public Tip (){
		viewed = 0;
	}
}
