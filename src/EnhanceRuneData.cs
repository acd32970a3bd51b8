/*
 * Each change reloads the dictionary from the binary save, edits it and saves it back.
 * GetEnhanceRuneSaveData, GetEnhanceRuneList and GetTotalNum read only the in-memory copy, which
 * FirstSettingAfterPlay fills from the save. GoogleSaveData turns the saved runes into an
 * EnhanceRune XML element, and GoogleLoadData rebuilds the inventory from such an element and
 * saves it over the current one.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// The rune inventory: runes keyed by their array index, all kept under "EnhanceRuneList". Adding
/// stores a copy, so a caller may change its rune and add it again.
/// </summary>
public class EnhanceRuneData
{
    /// <summary>
    /// Replaced by a new dictionary on every reload, so a caller still holding the one from
    /// GetEnhanceRuneList does not see later changes.
    /// </summary>
    Dictionary<int, EnhanceRuneSaveData> m_runeList = new Dictionary<int, EnhanceRuneSaveData>();

    public EnhanceRuneData()
    {
    }

    public void FirstSettingAfterPlay()
    {
        m_runeList = LoadEnhanceRuneList();
    }

    public void GoogleSaveData(ref XmlDocument doc, ref XmlNode rootNode)
    {
        XmlElement runeListElement = doc.CreateElement("EnhanceRune");
        // Writes what is in the save, not m_runeList, so the backup matches the last saved state.
        foreach (KeyValuePair<int, EnhanceRuneSaveData> pair in LoadEnhanceRuneList())
        {
            XmlElement runeElement = doc.CreateElement("Rune");
            // The dictionary key, which GoogleLoadData uses as the key again.
            runeElement.SetAttribute("Index", pair.Key.ToString());
            runeElement.SetAttribute("ItemIndex", pair.Value._itemIndex.ToString());
            runeElement.SetAttribute("ItemGrade", pair.Value._itemGrade.ToString());
            SaveStatus(doc, runeElement, "Main", pair.Value._mainStatus);
            SaveStatus(doc, runeElement, "Support", pair.Value._supportStatus);
            runeListElement.AppendChild(runeElement);
        }

        rootNode.AppendChild(runeListElement);
    }

    // 빈 칸은 건너뛰고, Array 에 배열 위치를 적는다.
    static void SaveStatus(XmlDocument doc, XmlElement runeElement, string name, EnhanceRuneStatusData[] statusList)
    {
        for (int i = 0; i < statusList.Length; ++i)
        {
            if (statusList[i] == null)
                continue;

            XmlElement statusElement = doc.CreateElement(name);
            statusElement.SetAttribute("Array", i.ToString());
            statusElement.SetAttribute("Status", statusList[i]._status.ToString());
            statusElement.SetAttribute("Level", statusList[i]._level.ToString());
            runeElement.AppendChild(statusElement);
        }
    }

    // 보관함을 백업의 룬으로 바꾼다.
    public void GoogleLoadData(XmlNode rootNode)
    {
        // Starts empty, so runes absent from the backup are dropped; with no EnhanceRune node the
        // inventory ends up empty, and that empty list is saved.
        m_runeList = new Dictionary<int, EnhanceRuneSaveData>();

        XmlNode runeListNode = rootNode.SelectSingleNode("EnhanceRune");
        if (runeListNode != null)
        {
            foreach (XmlNode runeNode in runeListNode.ChildNodes)
            {
                EnhanceRuneSaveData runeData = new EnhanceRuneSaveData();
                runeData._itemIndex = int.Parse(runeNode.Attributes["ItemIndex"].Value);
                runeData._itemGrade = (ItemGrade)Enum.Parse(typeof(ItemGrade), runeNode.Attributes["ItemGrade"].Value);
                // Every child of a Rune element is read as a status; an element named Main fills
                // the main list, and any other name fills the support list.
                foreach (XmlNode statusNode in runeNode.ChildNodes)
                {
                    EnhanceRuneStatusData statusData = new EnhanceRuneStatusData();
                    statusData._status = (EnhanceStatusIndex)Enum.Parse(typeof(EnhanceStatusIndex), statusNode.Attributes["Status"].Value);
                    statusData._level = int.Parse(statusNode.Attributes["Level"].Value);

                    EnhanceRuneStatusData[] statusList = statusNode.Name == "Main" ? runeData._mainStatus : runeData._supportStatus;
                    // Array puts each status back at its old position, leaving the positions
                    // SaveStatus skipped as null.
                    statusList[int.Parse(statusNode.Attributes["Array"].Value)] = statusData;
                }
                // A repeated Index throws from Add before anything is saved.
                m_runeList.Add(int.Parse(runeNode.Attributes["Index"].Value), runeData);
            }
        }

        SaveEnhanceRuneList(m_runeList);
    }

    public void SaveEnhanceRuneList(Dictionary<int, EnhanceRuneSaveData> runeList)
    {
        Util.SaveBinaryFormat("EnhanceRuneList", runeList);
    }

    public Dictionary<int, EnhanceRuneSaveData> LoadEnhanceRuneList()
    {
        object obj = Util.LoadBinaryFormat("EnhanceRuneList");
        // With no save yet, an empty dictionary is returned instead of null.
        if (obj == null)
            return new Dictionary<int, EnhanceRuneSaveData>();

        return (Dictionary<int, EnhanceRuneSaveData>)obj;
    }

    /// <summary>
    /// Stores a copy of the rune under the next free array index and returns that index.
    /// </summary>
    public int AddEnhanceRune(EnhanceRuneSaveData runeData)
    {
        // Reloads the saved list first, so both the new key and the save build on the stored runes
        // rather than on the in-memory copy.
        m_runeList = LoadEnhanceRuneList();

        // The new key is one past the largest key, not the first gap. With keys 0, 1 and 5 the
        // rune goes to 6, and with no keys it goes to 0, so a freed index is reused only if it was
        // the largest.
        int arrayIndex = 0;
        foreach (int key in m_runeList.Keys)
        {
            if (key >= arrayIndex)
                arrayIndex = key + 1;
        }

        EnhanceRuneSaveData copyData = new EnhanceRuneSaveData();
        copyData.Copy(runeData);
        m_runeList.Add(arrayIndex, copyData);
        SaveEnhanceRuneList(m_runeList);

        // Sent after the save, when m_runeList already holds the new rune.
        FFMonoBehaviourManager.Instance.SendEventActionMessage(ActionEventMessage.GainItem, runeData._itemIndex, 1);
        return arrayIndex;
    }

    // 주 능력치와 보조 능력치가 하나씩인 룬. 보조 능력치가 None 이면 비워 둔다.
    public int AddEnhanceRune(int itemIndex, EnhanceStatusIndex mainStatus, EnhanceStatusIndex supportStatus, ItemGrade itemGrade, int level)
    {
        EnhanceRuneSaveData runeData = new EnhanceRuneSaveData();
        runeData._itemIndex = itemIndex;
        runeData._itemGrade = itemGrade;
        runeData._mainStatus[0] = new EnhanceRuneStatusData();
        runeData._mainStatus[0]._status = mainStatus;
        runeData._mainStatus[0]._level = level;
        // The support status is created here whatever its value, with the same level as the main
        // status.
        runeData._supportStatus[0] = new EnhanceRuneStatusData();
        runeData._supportStatus[0]._status = supportStatus;
        runeData._supportStatus[0]._level = level;

        return AddEnhanceRune(runeData);
    }

    // 룬을 보관함에서 뺀다. 없는 번호(-1 등)는 아무 일도 하지 않는다.
    public void UseItem(int arrayIndex)
    {
        m_runeList = LoadEnhanceRuneList();
        // Saves only when a rune was actually removed.
        if (m_runeList.Remove(arrayIndex))
            SaveEnhanceRuneList(m_runeList);
    }

    // 없는 번호는 null.
    public EnhanceRuneSaveData GetEnhanceRuneSaveData(int arrayIndex)
    {
        EnhanceRuneSaveData runeData;
        // Reads m_runeList only, so it reflects the last load or change.
        m_runeList.TryGetValue(arrayIndex, out runeData);
        return runeData;
    }

    public Dictionary<int, EnhanceRuneSaveData> GetEnhanceRuneList()
    {
        return m_runeList;
    }

    public int GetTotalNum()
    {
        return m_runeList.Count;
    }
}
