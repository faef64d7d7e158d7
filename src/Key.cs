using System;
using System.Collections.Generic;

/// <summary>
/// notes stays null until it is assigned or deserialized.
/// </summary>
[System.Serializable]
public class Key{

	//the name of the key (Cb, B, Bsharp, etc.)
    public string name;	

	//the notes in the key (scale)
    public List<string> notes;	
}
