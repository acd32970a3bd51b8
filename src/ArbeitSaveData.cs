/*
 * Serializable save record with an index name, a unit index, a gold flag, a per-minute asset
 * amount and two TimeData values for the recruiting time and the start time. The public fields
 * carry the saved values, and each property only reads its field.
 */
using UnityEngine;
[System.Serializable]
public class ArbeitSaveData
{
    public string _indexName;
    public int _unitIndex;
    public bool _gold;
    public int _assetPerMinute;
    public TimeData _recruitingTime;
    public TimeData _startTime;

    public string indexName
    {
        get
        {
            return _indexName;
        }
    }
    public int unitIndex
    {
        get
        {
            return _unitIndex;
        }
    }
    public bool gold
    {
        get
        {
            return _gold;
        }
    }
    public int assetPerMinute
    {
        get
        {
            return _assetPerMinute;
        }
    }
    public TimeData recruitingTime
    {
        get
        {
            return _recruitingTime;
        }
    }
    public TimeData startTime
    {
        get
        {
            return _startTime;
        }
    }
}
