/*
 * Manages a row of work slots: a stored count under ArbeitNum, one stored ArbeitSaveData entry per
 * slot keyed by its position, and m_arbeitList, an in-memory copy that the Get methods and
 * IsArbeit read. FirstSettingAfterPlay builds that copy from storage, so the getters see slots
 * only after it runs. SetArbeit, EndArbeit and AddArbeit write a slot to storage and put the same
 * object in the list, keeping both in step. Cloud save and load carry only the slot count.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class ArbeitData
{
    /// <summary>
    /// Position i matches the stored entry ArbeitSaveData_i.
    /// </summary>
    private List<ArbeitSaveData> m_arbeitList = new List<ArbeitSaveData>();

    public ArbeitData()
    {
    }

    /// <summary>
    /// A count of 0 means no slots yet, so one empty slot is created. Otherwise positions below the
    /// count are loaded, with a missing entry recreated empty, and stored entries from the count up
    /// to position 9 are deleted. With a count of 3, slots 0 to 2 load and 3 to 9 are removed.
    /// </summary>
    public void FirstSettingAfterPlay()
    {
        int arbeitNum = LoadArbeitNum();
        if (arbeitNum == 0)
        {
            this.SaveArbeitNum(1);
            ArbeitSaveData data = new ArbeitSaveData();
            this.SaveArbeitData(0, data);
            this.m_arbeitList.Add(data);
        }
        else
        {
            for (int i = 0; i < 10; i++)
            {
                if (i < arbeitNum)
                {
                    ArbeitSaveData data2 = this.LoadArbeitData(i);
                    if (data2 == null)
                    {
                        data2 = new ArbeitSaveData();
                        this.SaveArbeitData(i, data2);
                    }
                    this.m_arbeitList.Add(data2);
                }
                else
                {
                    ArbeitSaveData data3 = this.LoadArbeitData(i);
                    if (data3 != null)
                    {
                        this.DeleteArbeitData(i);
                    }
                }
            }
        }
    }

    public void GoogleSaveData(ref XmlDocument doc, ref XmlNode rootNode)
    {
        XmlElement newChild = doc.CreateElement("Arbeit");
        newChild.SetAttribute("ArbeitNum", LoadArbeitNum().ToString());
        rootNode.AppendChild(newChild);
    }

    /// <summary>
    /// Only the count is written; the slot entries and m_arbeitList stay as they are until
    /// FirstSettingAfterPlay reconciles them with the new count.
    /// </summary>
    public void GoogleLoadData(XmlNode rootNode)
    {
        XmlNode wNode = rootNode.SelectSingleNode("Arbeit");
        if (wNode != null)
        {
            for (int i = 0; i < wNode.Attributes.Count; i++)
            {
                XmlAttribute attr = wNode.Attributes[i];
                switch (attr.Name)
                {
                    case "ArbeitNum":
                        this.SaveArbeitNum(int.Parse(attr.Value));
                        break;

                    default:
                        Debug.LogError("No Name!!!");
                        break;
                }
            }
        }
    }

    public void SaveArbeitNum(int arbeitNum)
    {
        Util.SaveBinaryFormat("ArbeitNum", arbeitNum);
    }

    public int LoadArbeitNum()
    {
        object obj2 = Util.LoadBinaryFormat("ArbeitNum");
        if (obj2 == null)
        {
            return 0;
        }
        return (int) obj2;
    }

    public void DeleteArbeitData(int arraIndex)
    {
        Util.DeleteBinaryFormat(string.Format("ArbeitSaveData_{0}", arraIndex));
    }

    public void SaveArbeitData(int arraIndex, ArbeitSaveData saveData)
    {
        Util.SaveBinaryFormat(string.Format("ArbeitSaveData_{0}", arraIndex), saveData);
    }

    public ArbeitSaveData LoadArbeitData(int arrayIndex)
    {
        object obj2 = Util.LoadBinaryFormat(string.Format("ArbeitSaveData_{0}", arrayIndex));
        if (obj2 == null)
        {
            return null;
        }
        return (ArbeitSaveData) obj2;
    }

    /// <summary>
    /// The new slot's position is the old count: with 2 slots, slot 2 is stored and the count
    /// becomes 3.
    /// </summary>
    public void AddArbeit()
    {
        int num = this.LoadArbeitNum();
        this.SaveArbeitNum(num + 1);
        ArbeitSaveData data = new ArbeitSaveData();
        this.SaveArbeitData(num, data);
        this.m_arbeitList.Add(data);
    }

    /// <summary>
    /// Returns the list itself, so a caller's changes show up in the in-memory slots but not in
    /// storage.
    /// </summary>
    public List<ArbeitSaveData> GetArbeitList()
    {
        return this.m_arbeitList;
    }

    public ArbeitSaveData GetArbeitSaveData(int arrayIndex)
    {
        return this.m_arbeitList[arrayIndex];
    }

    /// <summary>
    /// Reads the slot from storage rather than the list and fills it. It stamps the start with the
    /// current timer total, then saves and replaces the list entry.
    /// </summary>
    public void SetArbeit(int arrayIndex, string arbeitIndexName, int unitIndex, bool gold, int assetPerMinute, TimeData recruitingTime)
    {
        ArbeitSaveData arbeitSaveData = this.LoadArbeitData(arrayIndex);
        arbeitSaveData._unitIndex = unitIndex;
        arbeitSaveData._indexName = arbeitIndexName;
        arbeitSaveData._gold = gold;
        arbeitSaveData._assetPerMinute = assetPerMinute;
        arbeitSaveData._recruitingTime = recruitingTime;
        arbeitSaveData._startTime = TimerManager.Instance.totalSecond;
        this.SaveArbeitData(arrayIndex, arbeitSaveData);
        this.m_arbeitList[arrayIndex] = arbeitSaveData;
    }

    /// <summary>
    /// Clears the unit, gold flag, rate and recruiting duration; the index name and start time keep
    /// their old values.
    /// </summary>
    public void EndArbeit(int arrayIndex)
    {
        ArbeitSaveData arbeitSaveData = this.LoadArbeitData(arrayIndex);
        arbeitSaveData._unitIndex = 0;
        arbeitSaveData._gold = false;
        arbeitSaveData._assetPerMinute = 0;
        arbeitSaveData._recruitingTime.totalSeconds = 0;
        this.SaveArbeitData(arrayIndex, arbeitSaveData);
        this.m_arbeitList[arrayIndex] = arbeitSaveData;
    }

    /// <summary>
    /// Scans the in-memory slots only; returns true when any slot holds this unit index.
    /// </summary>
    public bool IsArbeit(int unitIndex)
    {
        for (int i = 0; i < this.m_arbeitList.Count; i++)
        {
            if (this.m_arbeitList[i]._unitIndex == unitIndex)
            {
                return true;
            }
        }
        return false;
    }

    public int GetArbeitNum()
    {
        return this.m_arbeitList.Count;
    }
}
