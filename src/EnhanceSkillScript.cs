/*
 * Loads enhancement stat ranges from a text table whose cells are separated by ';' or newlines.
 * The first cell gives the column count. Rows come from slicing the flat cell array by that count.
 * Rows 0–2 are skipped and row 3 becomes a default row. Each later row is parsed against those
 * defaults and stored by its status index.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class EnhanceSkillScript
{
	public EnhanceStatusIndex _index;
	public float _min;
	public float _middle;
	public float _max;

	public EnhanceSkillScript()
	{
	}
	
	/// <summary>
	/// Reads four consecutive cells starting at index: status name, min, middle, max. An empty cell
	/// takes the default's value only when defaultValue is non-null. With null, an empty cell makes
	/// Enum.Parse or float.Parse throw. Invariant culture means "1.5" parses with a dot on any
	/// device locale.
	/// </summary>
	public void Parse(string[] values, int index, EnhanceSkillScript defaultValue)
	{
		int valueIndex = 0;

		if (defaultValue != null && values[index + valueIndex].Equals(string.Empty))
		{
			_index = defaultValue._index;
		}
		else
		{
			_index = (EnhanceStatusIndex)Enum.Parse(typeof(EnhanceStatusIndex), values[index + valueIndex]);
		}
		++valueIndex;

		if (defaultValue != null && values[index + valueIndex].Equals(string.Empty))
		{
			_min = defaultValue._min;
		}
		else
		{
			_min = float.Parse(values[index + valueIndex], System.Globalization.CultureInfo.InvariantCulture);
		}
		++valueIndex;

		if (defaultValue != null && values[index + valueIndex].Equals(string.Empty))
		{
			_middle = defaultValue._middle;
		}
		else
		{
			_middle = float.Parse(values[index + valueIndex], System.Globalization.CultureInfo.InvariantCulture);
		}
		++valueIndex;

		if (defaultValue != null && values[index + valueIndex].Equals(string.Empty))
		{
			_max = defaultValue._max;
		}
		else
		{
			_max = float.Parse(values[index + valueIndex], System.Globalization.CultureInfo.InvariantCulture);
		}
		++valueIndex;
	}
	
	public static void LoadScript(string fileName, Dictionary<EnhanceStatusIndex, EnhanceSkillScript> list)
	{
		TextAsset textAsset = Resources.Load(fileName) as TextAsset;
		if (null == textAsset)
		{
			Debug.Log("Error");
			return;
		}
		
		string scripts = textAsset.text;
		// Splitting on both separators flattens the table into one cell sequence, so row
		// boundaries come only from the column count, not from line breaks.
		string[] values = scripts.Split(new char[]{';', '\n'});

		//trim
		for (int i = 0; i < values.Length; ++i)
		{
			// Removes carriage returns left by CRLF line endings and turns non-breaking spaces
			// into ordinary spaces.
			values[i] = values[i].Replace("\r", string.Empty);
			values[i] = values[i].Replace("\u00A0", " ");
		}
		
		int numColumn = int.Parse(values[0]);
		if (numColumn == 0)
		{
			Debug.Log("numColumn is 0");
			return;
		}
		
		// Integer division drops any trailing partial row. For example, 22 cells with 4 columns
		// gives 5 rows, and the last 2 cells are ignored.
		int numRow = values.Length / numColumn;

		EnhanceSkillScript script;
		EnhanceSkillScript defaultScript = new EnhanceSkillScript();

		for (int i = 0; i < numRow; ++i)
		{
			if (i < 3)
				continue;

			if (i == 3)
			{
				// Parsed without defaults, so every cell in this row must hold a valid value.
				defaultScript.Parse(values, i * numColumn, null);
				continue;
			}
			
			script = new EnhanceSkillScript();
			script.Parse(values, i * numColumn, defaultScript);
			
			// The indexer lets a later row with the same status index replace an earlier one
			// instead of throwing.
			list[script._index] = script;
		}
	}
}
