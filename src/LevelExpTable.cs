/*
 * Loads per-level experience requirements from a text table split on ';' and newlines into a
 * dictionary keyed by level. The first cell gives the column count. The flat cells are sliced into
 * rows of that width, and rows 0–2 are skipped. Every later row's first three cells become level,
 * player experience and unit experience.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class LevelExpTable
{
	public int _level;
	public int _playerExp;
	public int _unitExp;

	public LevelExpTable()
	{
	}
	
	/// <summary>
	/// Only the first three cells of the row are read, and extra columns are ignored. A blank or
	/// non-numeric cell makes int.Parse throw.
	/// </summary>
	public void Parse(string[] values, int index)
	{
		int valueIndex = 0;
		
		_level = int.Parse(values[index + valueIndex]);
		++valueIndex;
		
		_playerExp = int.Parse(values[index + valueIndex]);
		++valueIndex;

		_unitExp = int.Parse(values[index + valueIndex]);
		++valueIndex;
	}
	
	public static void LoadScript(string fileName, Dictionary<int, LevelExpTable> list)
	{
		TextAsset textAsset = Resources.Load(fileName) as TextAsset;
		
		string scripts = textAsset.text;
		string[] values = scripts.Split(new char[]{';', '\n'});

		//trim
		for (int i = 0; i < values.Length; ++i)
		{
			values[i] = values[i].Replace("\r", string.Empty);
			values[i] = values[i].Replace("\u00A0", " ");
		}
		
		int numColumn = int.Parse(values[0]);
		if (numColumn == 0)
		{
			Debug.Log("numColumn is 0");
			return;
		}
		
		// For example, 15 cells with 3 columns gives 5 rows, and only rows 3 and 4 are loaded.
		int numRow = values.Length / numColumn;

		for(int i = 0; i < numRow; ++i)
		{
			if(i < 3)
				continue;
			
			LevelExpTable script = new LevelExpTable();
			script.Parse(values, i * numColumn);
			
			// The indexer lets a repeated level overwrite the earlier row instead of throwing.
			list[script._level] = script;
		}
	}
}
