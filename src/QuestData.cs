/*
 * Tracks quests in three collections: ready quest indices, removed quest indices, and an
 * index-keyed map of in-progress quests with complete and confirm flags. A daily-reset flag sits
 * beside them, and each piece is persisted through Util's binary-format store under its own key.
 * FirstSettingAfterPlay must run first, because the constructor leaves the collections null and
 * the queries, getters and XML export read the cached fields without reloading. Most mutators
 * reload one collection from storage, change it, save it back and keep the result cached.
 * GoogleSaveData and GoogleLoadData move the same state into and out of a Quest XML element.
 */
using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// Serializable record of one in-progress quest; QuestData writes the public fields directly, and
/// the properties only read them.
/// </summary>
[System.Serializable]
public class ExcuteQuestSaveData
{
    public bool _complete;
    public bool _confirm;
    public int _questIndex;

    public bool complete
    {
        get
        {
            return _complete;
        }
    }
    public bool confirm
    {
        get
        {
            return _confirm;
        }
    }
    public int questIndex
    {
        get
        {
            return _questIndex;
        }
    }
}
public class QuestData
{
    /// <summary>
    /// Quest indices passed to RemoveQuest. RemoveQuest appends without checking, so the same index
    /// can appear more than once.
    /// </summary>
    List<int> m_removeQuestList;
    /// <summary>
    /// Each add in this class uses the same value for the key and for _questIndex.
    /// </summary>
    Dictionary<int, ExcuteQuestSaveData> m_excuteQuestList;
    /// <summary>
    /// AddReadyQuest keeps this list free of duplicates.
    /// </summary>
    List<int> m_readyQuestList;
    /// <summary>
    /// Has no backing field: every get reads storage through LoadEnableResetDailyQuest, and every
    /// set writes straight to storage.
    /// </summary>
    public bool enableResetDailyQuest
    {
        set
        {
            SaveEnableResetDailyQuest(value);
        }
        get
        {
            return LoadEnableResetDailyQuest();
        }
    }

    /// <summary>
    /// FirstSettingAfterPlay appends every repeat occurrence found in the removed list. This class
    /// never clears it, so a second call appends the repeats again.
    /// </summary>
    public List<int> m_duplicateQuestReward = new List<int>();

    public QuestData()
    {
        
    }
    public void FirstSettingAfterPlay()
    {
        m_removeQuestList = LoadRemoveQuestList();
        // Example: a removed list of [5, 7, 5, 5] leaves temp as [5, 7] and adds 5 to the
        // duplicate list twice.
        List<int> temp = new List<int>();
        for (int count = 0; count < m_removeQuestList.Count; count ++)
        {
            if (temp.Contains(m_removeQuestList[count]))
            {
                m_duplicateQuestReward.Add(m_removeQuestList[count]);
            }
            else
            {
                temp.Add(m_removeQuestList[count]);
            }
        }
        temp.Clear();
        temp = null;

        m_excuteQuestList = LoadExcuteQuestList();
        m_readyQuestList = LoadReadyQuestList();
    }

    /// <summary>
    /// Needs the cached collections filled by FirstSettingAfterPlay or GoogleLoadData. Children are
    /// written as Ready, then Remove, then Excute. On load each Remove replay deletes that index
    /// from the in-progress map, so Excute entries written after it survive.
    /// </summary>
    public void GoogleSaveData(ref System.Xml.XmlDocument doc, ref System.Xml.XmlNode rootNode)
    {
        System.Xml.XmlElement xmlElement = doc.CreateElement("Quest");

        // The flag is read from storage, so an export made before any flag was stored also stores
        // the default of true.
        xmlElement.SetAttribute("EnableReset", LoadEnableResetDailyQuest().ToString());

        for (int count = 0; count < m_readyQuestList.Count; count++)
        {
            System.Xml.XmlElement xmlReady = doc.CreateElement("Ready");
            xmlReady.SetAttribute("Index", m_readyQuestList[count].ToString());
            xmlElement.AppendChild(xmlReady);
        }

        for (int count = 0; count < m_removeQuestList.Count; count++)
        {
            System.Xml.XmlElement xmlExcute = doc.CreateElement("Remove");
            xmlExcute.SetAttribute("Index", m_removeQuestList[count].ToString());
            xmlElement.AppendChild(xmlExcute);
        }

        Dictionary<int, ExcuteQuestSaveData>.Enumerator enumerator = m_excuteQuestList.GetEnumerator();
        while (enumerator.MoveNext())
        {
            System.Xml.XmlElement xmlExcute = doc.CreateElement("Excute");
            xmlExcute.SetAttribute("Index", enumerator.Current.Value._questIndex.ToString());
            xmlExcute.SetAttribute("Complete", enumerator.Current.Value._complete.ToString());
            xmlExcute.SetAttribute("Confirm", enumerator.Current.Value._confirm.ToString());

            xmlElement.AppendChild(xmlExcute);
        }
        rootNode.AppendChild(xmlElement);
    }

    public void GoogleLoadData(System.Xml.XmlNode rootNode)
    {
        // Deleting these three keys makes the loads below return freshly created empty
        // collections, and the XML replay then rebuilds them. The daily-reset flag is not deleted,
        // so it keeps its stored value unless the XML carries EnableReset.
        Util.DeleteBinaryFormat("ReadyQuestList");
        Util.DeleteBinaryFormat("RemoveQuestList");
        Util.DeleteBinaryFormat("ExcuteQuestList");

        m_readyQuestList = LoadReadyQuestList();
        m_removeQuestList = LoadReadyQuestList();
        m_excuteQuestList = LoadExcuteQuestList();

        System.Xml.XmlNode xmlQuest = rootNode.SelectSingleNode("Quest");
        // With no Quest element, the method returns with the quest collections already emptied.
        if (xmlQuest == null)
            return;
        foreach (System.Xml.XmlAttribute attribute in xmlQuest.Attributes)
        {
            switch (attribute.Name)
            {
                case "EnableReset":
                    // bool.Parse accepts the "True" and "False" text that bool.ToString writes,
                    // and it throws on any other text.
                    SaveEnableResetDailyQuest(bool.Parse(attribute.Value));
                    break;
                default:
                    Debug.LogError("No Name!!!");
                    break;
            }
        }
        //데이터
        for (int count = 0; count < xmlQuest.ChildNodes.Count; count++)
        {
            System.Xml.XmlNode quest = xmlQuest.ChildNodes[count];

            // Unknown child names are skipped silently, while unknown attribute names only log an
            // error.
            switch (quest.Name)
            {
                case "Ready":
                    foreach (System.Xml.XmlAttribute attribute in quest.Attributes)
                    {
                        switch (attribute.Name)
                        {
                            case "Index":
                                // AddReadyQuest logs and skips an index that is already ready.
                                AddReadyQuest(int.Parse(attribute.Value));
                                break;
                            default:
                                Debug.LogError("No Name!!!");
                                break;
                        }
                    }
                    break;
                case "Remove":
                    foreach (System.Xml.XmlAttribute attribute in quest.Attributes)
                    {
                        switch (attribute.Name)
                        {
                            case "Index":
                                // RemoveQuest reloads and re-saves the removed list, and it also
                                // drops the index from the in-progress map.
                                RemoveQuest(int.Parse(attribute.Value));
                                break;
                            default:
                                Debug.LogError("No Name!!!");
                                break;
                        }
                    }
                    break;
                case "Excute":
                    // An attribute missing from the element leaves its default, so a bare Excute
                    // element adds quest 0 with both flags false.
                    int index = 0;
                    bool complete = false;
                    bool confirm = false;
                    foreach (System.Xml.XmlAttribute attribute in quest.Attributes)
                    {
                        switch (attribute.Name)
                        {
                            case "Index":
                                index = int.Parse(attribute.Value);
                                break;
                            case "Complete":
                                complete = bool.Parse(attribute.Value);
                                break;
                            case "Confirm":
                                confirm = bool.Parse(attribute.Value);
                                break;
                            default:
                                Debug.LogError("No Name!!!");
                                break;
                        }
                    }
                    // The three-argument AddExcuteQuest uses Dictionary.Add, so a second Excute
                    // element with the same Index throws ArgumentException.
                    AddExcuteQuest(index, complete, confirm);
                    break;
                default:
                    break;
            }
        }
    }

    public void SaveEnableResetDailyQuest(bool enable)
    {
        Util.SaveBinaryFormat("EnableResetDailyQuest", enable);
    }
    public bool LoadEnableResetDailyQuest()
    {
        object obj = Util.LoadBinaryFormat("EnableResetDailyQuest");
        if (obj == null)
        {
            // A null load means nothing is stored, so the default of true is saved and returned.
            SaveEnableResetDailyQuest(true);
            return true;
        }
        return (bool)obj;
    }

    public void SaveRemoveQuestList(List<int> list)
    {
        Util.SaveBinaryFormat("RemoveQuestList", list);
        // Unlike the other Save methods, this one also replaces the cached list with the list
        // passed in.
        m_removeQuestList = list;
    }
    public List<int> LoadRemoveQuestList()
    {
        object obj = Util.LoadBinaryFormat("RemoveQuestList");
        if (obj == null)
        {
            // A new empty collection is stored right away, so later loads find it. The same
            // pattern is used for the ready and in-progress loads below.
            List<int> newList = new List<int>();
            SaveRemoveQuestList(newList);
            return newList;
        }
        return (List<int>)obj;
    }

    public void SaveExcuteQuestList(Dictionary<int, ExcuteQuestSaveData> list)
    {
        Util.SaveBinaryFormat("ExcuteQuestList", list);
    }
    public Dictionary<int, ExcuteQuestSaveData> LoadExcuteQuestList()
    {
        object obj = Util.LoadBinaryFormat("ExcuteQuestList");
        if (obj == null)
        {
            Dictionary<int, ExcuteQuestSaveData> newList = new Dictionary<int, ExcuteQuestSaveData>();
            SaveExcuteQuestList(newList);
            return newList;
        }
        return (Dictionary<int, ExcuteQuestSaveData>)obj;
    }

    public void SaveReadyQuestList(List<int> list)
    {
        Util.SaveBinaryFormat("ReadyQuestList", list);
    }
    public List<int> LoadReadyQuestList()
    {
        object obj = Util.LoadBinaryFormat("ReadyQuestList");
        if (obj == null)
        {
            List<int> newList = new List<int>();
            SaveReadyQuestList(newList);
            return newList;
        }
        return (List<int>)obj;
    }
    #region Change Quest List
    //완료처리
    public void ConfirmQuest(int index)
    {
        // The key is checked against the cached map before the reload, so an index that is missing
        // from the cache is rejected even if storage holds it.
        if (!m_excuteQuestList.ContainsKey(index))
        {
            Debug.Log(string.Format("ConfirmQuest Index is Invalid Key! {0}", index));
            return;
        }
        m_excuteQuestList = LoadExcuteQuestList();
        m_excuteQuestList[index]._confirm = true;
        SaveExcuteQuestList(m_excuteQuestList);
    }
    //마지막 처리
    public void CompleteQuest(int index)
    {
        if (!m_excuteQuestList.ContainsKey(index))
        {
            Debug.Log(string.Format("CompleteQuest Index is Invalid Key! {0}", index));
            return;
        }

        m_excuteQuestList = LoadExcuteQuestList();
        m_excuteQuestList[index]._complete = true;
        SaveExcuteQuestList(m_excuteQuestList);
        // The player's completed-quest counter goes up on every call that finds the key, including
        // repeat calls for the same quest.
        UserInfo.Instance.playerData.numCompleteQuest++;
    }
    //제거 처리
    public void RemoveQuest(string indexName)
    {
        // Turns the quest name into an index through Util, then follows the integer path.
        int questIndex = Util.ChangeFromQuestNameToQuestIndex(indexName);
        RemoveQuest(questIndex);
    }
    public void RemoveQuest(int index)
    {
        // Appends with no duplicate check. The index is then taken out of the in-progress map,
        // which is saved only if it held that index.
        m_removeQuestList = LoadRemoveQuestList();
        m_removeQuestList.Add(index);
        SaveRemoveQuestList(m_removeQuestList);

        m_excuteQuestList = LoadExcuteQuestList();

        if (m_excuteQuestList.ContainsKey(index))
        {
            m_excuteQuestList.Remove(index);
            SaveExcuteQuestList(m_excuteQuestList);
        }
    }

    /// <summary>
    /// Returns the live cached list; changes made through it are not stored until one of the Save
    /// methods runs.
    /// </summary>
    public List<int> GetRemoveQuestList()
    {
        return m_removeQuestList;
    }

    public void RemoveDailyQuest(int index)
    {
        m_removeQuestList = LoadRemoveQuestList();
        if (!m_removeQuestList.Contains(index))
            return;
        // List.Remove drops only the first match: removing 5 from [5, 5, 9] leaves [5, 9]. An
        // absent index returns early without saving.
        m_removeQuestList.Remove(index);
        SaveRemoveQuestList(m_removeQuestList);
    }

    public void RemoveReadyQuest(int questIndex)
    {
        // An index that is not ready is logged and ignored, and nothing is saved.
        m_readyQuestList = LoadReadyQuestList();
        if (!m_readyQuestList.Contains(questIndex))
        {
            Debug.Log(string.Format("RemoveReadyQuest Index is Invalid Key! {0}", questIndex));
            return;
        }
        m_readyQuestList.Remove(questIndex);
        SaveReadyQuestList(m_readyQuestList);
    }

    //진행중인 퀘스트
    public void AddExcuteQuest(int index)
    {
        // A duplicate index is logged and ignored. A new entry starts with complete and confirm
        // both false.
        m_excuteQuestList = LoadExcuteQuestList();
        if (m_excuteQuestList.ContainsKey(index))
        {
            Debug.Log(string.Format("AddExcuteQuest Index is Duplicate! {0}", index));
            return;
        }
        ExcuteQuestSaveData data = new ExcuteQuestSaveData();
        data._questIndex = index;
        data._complete = false;
        data._confirm = false;
        m_excuteQuestList.Add(index, data);
        SaveExcuteQuestList(m_excuteQuestList);
    }

    public void AddExcuteQuest(int index, bool complete, bool confirm)
    {
        // Neither reloads nor checks for duplicates, and it writes into the cached map;
        // GoogleLoadData calls it after resetting that map.
        ExcuteQuestSaveData data = new ExcuteQuestSaveData();
        data._questIndex = index;
        data._complete = complete;
        data._confirm = confirm;
        m_excuteQuestList.Add(index, data);
        SaveExcuteQuestList(m_excuteQuestList);
    }
    //리스트로 추가시켜주면 된다..
    public void AddReadyQuest(int index)
    {
        m_readyQuestList = LoadReadyQuestList();
        if (m_readyQuestList.Contains(index))
        {
            Debug.Log(string.Format("AddReadyQuest Index is Duplicate! {0}", index));
            return;
        }
        m_readyQuestList.Add(index);
        SaveReadyQuestList(m_readyQuestList);
    }
    #endregion
    #region Complete First
    public bool IsRemoveQuest(int index)
    {
        // Reads only the cached removed list.
        if (m_removeQuestList.Contains(index))
        {
            return true;
        }
        return false;
    }
    #endregion
    #region Is Quest
    public bool IsCompleteQuest(int index)
    {
        // An in-progress entry's flag wins over the removed list. For example, a quest in the map
        // with complete false returns false even if its index is also in the removed list.
        // Otherwise, being in the removed list counts as complete.
        if (m_excuteQuestList.ContainsKey(index))
        {
            return m_excuteQuestList[index].complete;
        }

        if (m_removeQuestList.Contains(index))
        {
            return true;
        }
        return false;
    }
    public bool IsConfirmQuest(int index)
    {
        // Uses the same precedence as IsCompleteQuest, applied to the confirm flag.
        if (m_excuteQuestList.ContainsKey(index))
        {
            return m_excuteQuestList[index].confirm;
        }

        if (m_removeQuestList.Contains(index))
        {
            return true;
        }
        return false;
    }

    public bool IsExcuteQuest(int index)
    {
        if (m_excuteQuestList.ContainsKey(index))
        {
            return true;
        }
        return false;
    }

    public bool IsReadyQuest(int index)
    {
        if (m_readyQuestList.Contains(index))
        {
            return true;
        }
        return false;
    }
    #endregion
    #region Get
    public Dictionary<int, ExcuteQuestSaveData> GetExcuteQuestList()
    {
        // Both getters return the live cached collections, not copies.
        return m_excuteQuestList;
    }
    public List<int> GetReadyQuestList()
    {
        return m_readyQuestList;
    }
    #endregion
}
