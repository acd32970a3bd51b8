/*
 * Builds per-unit stat curves from a semicolon-separated table in which each unit takes two
 * consecutive rows. The first row holds the level-1 stats; the second holds an exponent and the
 * level-70 stats. LastLevelParse derives a level-35 point from the two rows. GetLevelData
 * interpolates linearly between level 1 and 35 and between 35 and 70, and extrapolates past 70
 * with the upper slope. LoadScript pairs the rows and stores each finished curve in the first free
 * slot of a six-element array per unit index.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class UnitLevelData
{
    public string _unitIndexName;
    /// <summary>
    /// Stats at level 1 here, at level maxLevel / 2 (35) derived in LastLevelParse, and at level
    /// maxLevel (70).
    /// </summary>
    public UnitStatusData _firstData = new UnitStatusData();
    public UnitStatusData _centerData = new UnitStatusData();
    public UnitStatusData _lastData = new UnitStatusData();

	int maxLevel = 70;
	
    public UnitLevelData()
    {
		
    }
				
    /// <summary>
    /// The cell at index is the unit name. The following cells give one stat each, in StatusIndex
    /// order from MaxHealthPoint up to but excluding Max, with an empty cell read as 0.
    /// </summary>
    public void FirstLevelParse(string[] values, int index)
    {
        int colomnIndex = 0;
        this._unitIndexName = values[index];
        colomnIndex++;

        for (StatusIndex i = StatusIndex.MaxHealthPoint; (int)i < (int)StatusIndex.Max; i++) {
            float statValue = 0.0f;
            if (values[index + colomnIndex] != string.Empty) {									
                statValue = float.Parse(values[index + colomnIndex], System.Globalization.CultureInfo.InvariantCulture);
            }
            this._firstData.SetStatValue(i, statValue);
            colomnIndex++;
        }
    }

    /// <summary>
    /// Must run after FirstLevelParse on the same instance, because the level-35 values are
    /// computed from _firstData.
    /// </summary>
    public void LastLevelParse(string[] values, int index)
    {
        int colomnIndex = 0;

		// The first cell is an exponent clamped to the range 0.5 to 1.5; it places the level-35
		// point along the gap between the level-1 and level-70 values.
		float exponent = float.Parse(values[index + colomnIndex], System.Globalization.CultureInfo.InvariantCulture);
		if(exponent < 0.5f)
		{
			exponent = 0.5f;	
		}
		if(exponent > 1.5f)
		{
			exponent = 1.5f;
		}
		
        colomnIndex++;

        for (StatusIndex i = StatusIndex.MaxHealthPoint; (int)i < (int)StatusIndex.Max; i++) {
            float statValue = 0.0f;
            if (values[index + colomnIndex] != string.Empty) {									
                statValue = float.Parse(values[index + colomnIndex], System.Globalization.CultureInfo.InvariantCulture);
            }
            this._lastData.SetStatValue(i, statValue);
            colomnIndex++;
        }

        for (StatusIndex i = StatusIndex.MaxHealthPoint; (int)i < (int)StatusIndex.Max; i++) {
			float first = this._firstData.GetStatValue(i);
            float last = this._lastData.GetStatValue(i);
			// For example, with first 100 and last 300, exponent 1 gives 200, 1.5 gives 250 and
			// 0.5 gives 150.
			this._centerData.SetStatValue(i, first + (last - first) * 0.5f * exponent);
		}
    }

    /// <summary>
    /// Levels 1, 35 and 70 return the stored objects themselves, so changing them changes this
    /// unit's data; all other levels get a new object. Negative levels return null.
    /// </summary>
    public UnitStatusData GetLevelData(int key)
    {		
		if(key < 0)
		{
			return null;
		}
		
		if (key == this.maxLevel / 2) {
			return this._centerData;
		} else if (key == 1) {
			return this._firstData;
		} else if (key == this.maxLevel) {
			return this._lastData;
		} else if (key > this.maxLevel) {
			UnitStatusData data = new UnitStatusData();

			for (StatusIndex i = StatusIndex.MaxHealthPoint; (int)i < (int)StatusIndex.Max; i++) {

                // Past 70 the 35-to-70 slope continues. Center 200 and last 300 give 100 / 35 ≈
                // 2.857 per level, so level 77 yields about 320.
                float valuePerLevel = ((this._lastData.GetStatValue(i) - this._centerData.GetStatValue(i)) / (this.maxLevel / 2));
                float value = this._lastData.GetStatValue(i) + valuePerLevel * (key - this.maxLevel);
                data.SetStatValue(i, value);
			}

			return data;
		}
		
        UnitStatusData resultData = new UnitStatusData();
		
		if (key < this.maxLevel/2) {
			
			for (StatusIndex i = StatusIndex.MaxHealthPoint; (int)i < (int)StatusIndex.Max; i++) {

                // The slope is multiplied by key rather than key - 1, so level 0 equals the
                // level-1 stats. Level 2 with first 100 and center 200 gives 100 + 2 × 100/35 ≈
                // 105.7.
                float valuePerLevel = ((this._centerData.GetStatValue(i) - this._firstData.GetStatValue(i)) / (this.maxLevel / 2));
                float value = this._firstData.GetStatValue(i) + valuePerLevel * key;
                resultData.SetStatValue(i, value);
            }
		} else
        {
			for (StatusIndex i = StatusIndex.MaxHealthPoint; (int)i < (int)StatusIndex.Max; i++) {
                
				float valuePerLevel = ((this._lastData.GetStatValue(i) - this._centerData.GetStatValue(i)) / (this.maxLevel / 2));
				// Levels 36 to 69 step up from the center value; for example, level 40 adds five
				// slopes to it.
				float value = this._centerData.GetStatValue(i) + valuePerLevel * (key - (this.maxLevel / 2));
                resultData.SetStatValue(i, value);
			}			
		}		
		return resultData;
	}

    public static void LoadScript(string fileName, Dictionary<int, UnitLevelData[]> list)
    {
		TextAsset xmlObject = Resources.Load(fileName) as TextAsset;
		
		if (null == xmlObject) {
			Debug.Log("Error");
			return;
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
			return;
		}

        UnitLevelData retData = null;
        int unitIndex = 0;
		//데이터 pairing - firstData, lastData
		for (int row = 0, rowCount = values.Length / numColumn; row < rowCount; row++) {
			// Rows 0 and 1 are headers. From row 2 on, even rows open a unit and odd rows complete
			// it, so the table must alternate strictly.
			if (row < 2) {
				continue;
			}
			if (row % 2 == 0) {
				retData = new UnitLevelData();
                retData.FirstLevelParse(values, row * numColumn);
                // The name is mapped to the dictionary key here; several pairs may share a key.
                unitIndex = Util.ChangeFromUnitNameToUnitIndex(retData._unitIndexName);
                if (!list.ContainsKey(unitIndex)) {
                    UnitLevelData[] unit = new UnitLevelData[6];
                    list.Add(unitIndex, unit);
                }                
            } else {
                retData.LastLevelParse(values, row * numColumn);                
                // Only completed pairs are stored, each in the first empty slot. A seventh pair
                // for the same unit finds no slot and is dropped, and an even row with no
                // following odd row is never stored.
                for (int i = 0; i < list[unitIndex].Length; i++) {
                    if (list[unitIndex][i] != null) {
                        continue;
                    }
                    list[unitIndex][i] = retData;
                    break;
                }                
			}
		}
	}
}
