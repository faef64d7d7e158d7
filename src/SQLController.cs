using UnityEngine;
using System.Collections.Generic;

public class SQLController : MonoBehaviour {

	public string[] tableRows;
	public List<SQLChordProgression> sqlProgressionList;
	
	public string[] variableNames;
	
	// Use this for initialization
	System.Collections.IEnumerator Start () {

		// Coroutine: waits for the download, then splits the response into rows on ';'.
		WWW tableRowsData = new WWW("http://progressions.example/newindex.php");
		yield return tableRowsData;
		string tableRowsDataString = tableRowsData.text;
		
		tableRows = tableRowsDataString.Split(';');
		// An empty response (no connection) has no row to print.
		if(tableRows[0] != string.Empty) print (GetDataValue(tableRows[0], "name:"));
	}
	
	/// <summary>
	/// Returns the text after the given key up to the next '|', or to the end of the row.
	/// </summary>
	private string GetDataValue(string data, string index){
		print (data + " | " + index);
		string value = data.Substring(data.IndexOf(index) + index.Length);
		if(value.Contains("|")){
			value = value.Remove(value.IndexOf("|"));
		}
		return value;
	}
	
	public void PopulateProgressions(){
		SQLChordProgression newProg;

		foreach(string row in tableRows){
			// Compares by content, so any earlier row equal to the last one is skipped too.
			if(row == tableRows[tableRows.Length - 1]){ // last row contains nothing, so supress it so we don't create a blank progression entry
				continue;
			}
			else if(row != null){

				newProg = new SQLChordProgression();
				for(int i = 0; i < variableNames.Length; i++){

					// variableNames order is fixed: ID, name, beats per measure, serialized
					// progression; further names are ignored.
					switch(i){
						case 0:
							string varValue = GetDataValue(row, variableNames[i]);
							newProg.progressionID = System.Convert.ToInt32(varValue);
							break;
						case 1:
							varValue = GetDataValue(row, variableNames[i]);
							newProg.name = varValue;
							break;
						case 2:
							varValue = GetDataValue(row, variableNames[i]);
							newProg.beatsPerMeasure = System.Convert.ToInt32(varValue);
							break;
						case 3:
							varValue = GetDataValue(row, variableNames[i]);
							newProg.serializedProgression = varValue;
							break;
						default:
							break;
					}
				}
				sqlProgressionList.Add(newProg);
			}
		}
	}
	
	[System.Serializable]
	public class SQLChordProgression{
		public int progressionID;
		public string name;
		public int beatsPerMeasure;
		public string serializedProgression;
	}
}
