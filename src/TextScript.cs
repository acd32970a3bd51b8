/*
 * Reads localized text tables stored as a flat list of cells separated by ';' or newline, with the
 * column count in the first cell. LoadScript rebuilds rows from that count, treats row 3 as a
 * default row, and fills a caller map from every later row through Parse. In Parse, empty cells
 * fall back to the default row. GetText and GetTextScript instead reload and rescan a table on
 * every call and return only the Korean column of the first matching key.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TextScript
{
	public string _index;
	public string _korea;
	public string _english;
	public string _chinese_ch;
	public string _chinese_th;
	public string _japanese;
	
	public TextScript()
	{	
	}
	
	/// <summary>
	/// Reads six consecutive cells starting at index: key, Korean, English, the two Chinese columns
	/// and Japanese, so index + 5 must be inside values. With a defaultValue, an empty cell takes
	/// the default row's value. The language columns then turn each two-character backslash-n into
	/// a real line break, so text can hold breaks even though newlines end cells.
	/// </summary>
	public void Parse(string[] values, int index, TextScript defaultValue)
	{		
		int colomnIndex = 0;
		
		if (defaultValue != null && values[index + colomnIndex].Equals(string.Empty)) {
			this._index = defaultValue._index;
		} else {
			this._index = values[index + colomnIndex];
		}
		colomnIndex++;
		
		if (defaultValue != null && values[index + colomnIndex].Equals(string.Empty)) {
			this._korea = defaultValue._korea;
		} else {
			this._korea = values[index + colomnIndex];
		}
		
		this._korea = this._korea.Replace("\\n", "\n");
		
		colomnIndex++;
		
		if (defaultValue != null && values[index + colomnIndex].Equals(string.Empty)) {
			this._english = defaultValue._english;
		} else {
			this._english = values[index + colomnIndex];
		}
		
		this._english = this._english.Replace("\\n", "\n");
		
		colomnIndex++;
		
		if (defaultValue != null && values[index + colomnIndex].Equals(string.Empty)) {
			this._chinese_ch = defaultValue._chinese_ch;
		} else {
			this._chinese_ch = values[index + colomnIndex];
		}
		
		this._chinese_ch = this._chinese_ch.Replace("\\n", "\n");
		
		colomnIndex++;
		
		if (defaultValue != null && values[index + colomnIndex].Equals(string.Empty)) {
			this._chinese_th = defaultValue._chinese_th;
		} else {
			this._chinese_th = values[index + colomnIndex];
		}
		
		this._chinese_th = this._chinese_th.Replace("\\n", "\n");
		
		colomnIndex++;
		
		if (defaultValue != null && values[index + colomnIndex].Equals(string.Empty)) {
			this._japanese = defaultValue._japanese;
		} else {
			this._japanese = values[index + colomnIndex];
		}
		
		this._japanese = this._japanese.Replace("\\n", "\n");
				
		colomnIndex++;
	}
	
	public static void LoadScript(string fileName, Dictionary<string, TextScript> list)
	{		
		TextAsset xmlObject = Resources.Load(fileName) as TextAsset;
		
		if (null == xmlObject) {
			Debug.Log(string.Format("NotFind File = {0}", fileName));
			return;
		}		

		string text = xmlObject.text;
		// Splitting on both separators loses the row structure. Rows are rebuilt below by
		// multiplying the row number by the column count; for example, with 6 columns row 4 starts
		// at values[24]. A ';' inside text would shift every later cell.
		string[] values = text.Split(';', '\n');
		
		for (int i = 0; i < values.Length; i++) {
			//linux에서 0x0D, '\r'이 넘어옴. 제거
			values[i] = values[i].Replace("\r", string.Empty);
			values[i] = values[i].Replace("\u00A0", " ");
		}
		
		// A non-numeric first cell makes int.Parse throw; a count of 0 is rejected to avoid
		// dividing by zero.
		int numColumn = int.Parse(values[0]);
		if (numColumn == 0) {
			Debug.Log("numColumn is 0");
			return;
		}
		
		// Integer division drops a trailing partial row.
		int rowCount = values.Length / numColumn;		
		
		TextScript defaultValue = new TextScript();
		
		for (int row = 0; row < rowCount; row++) {
			if (row < 3) {
				continue;
			}
			
			if (row == 3) {
				defaultValue.Parse(values, row * numColumn, null);
			} else {
				TextScript script = new TextScript();
				script.Parse(values, row * numColumn, defaultValue);
				// A repeated key is only logged; the later row overwrites the earlier one.
				if(list.ContainsKey(script._index))
				{
					Debug.Log(string.Format("Duplicate TextKey = {0}", script._index));
				}
				list[script._index] = script;
			}
		}
	}
	
	/// <summary>
	/// Tries the UI, item and stage tables in that order and returns the first non-empty result. A
	/// missing UIText resource returns "NoTextScript", which is non-empty, so the later tables are
	/// not tried.
	/// </summary>
	public static string GetText(string key)
	{
		string text = GetTextScript("GameData/Lang/UIText", key);
		if (text != null && text != string.Empty) {
			return text;
		}
		
		text = GetTextScript("GameData/Lang/ItemText", key);
		if (text != null && text != string.Empty) {
			return text;
		}
		
		text = GetTextScript("GameData/Lang/StageText", key);
		return text;
	}
	
	public static string GetTextScript(string fileName, string key)
	{		
		TextAsset xmlObject = Resources.Load(fileName) as TextAsset;
		
		if (null == xmlObject) {
			return "NoTextScript";
		}		

		string text = xmlObject.text;
		string[] values = text.Split(';', '\n');
		
		for (int i = 0; i < values.Length; i++) {
			//linux에서 0x0D, '\r'이 넘어옴. 제거
			values[i] = values[i].Replace("\r", string.Empty);
			values[i] = values[i].Replace("\u00A0", " ");
		}
		
		int numColumn = int.Parse(values[0]);
		if (numColumn == 0) {
			Debug.Log("numColumn is 0");
			return string.Empty;
		}
		
		int rowCount = values.Length / numColumn;		
		
		TextScript defaultValue = new TextScript();
		
		for (int row = 0; row < rowCount; row++) {
			if (row < 3) {
				continue;
			}
			
			if (row == 3) {
				defaultValue.Parse(values, row * numColumn, null);
			} else {
				TextScript script = new TextScript();
                script.Parse(values, row * numColumn, defaultValue);			
				
				// Stops at the first row with this key, unlike LoadScript, where the last
				// duplicate wins.
				if (script._index == key) {
					return script._korea;
				}
			}
		}
	
		return string.Empty;
	}
}
