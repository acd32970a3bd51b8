/*
 * Stores dungeon state through Util's binary-format storage in three forms. One myst record lives
 * under DungeonSaveData. A list of active event-dungeon stage indices has one timed entry per
 * stage, and small flags mark which dungeon run is in progress. Each myst mutator reloads the
 * record, changes it, saves it and leaves the result in m_saveData, which the read-only properties
 * return. Event dungeons are added with a start time and a duration from their stage script, and
 * RefreshEventDungeonData drops them once that duration has passed.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class DungeonData
{
    /// <summary>
    /// Holds the cached myst record. It is null until FirstSettingAfterPlay or a mutator fills it,
    /// so the properties and IsMaxMystStage need one of those called first.
    /// </summary>
    private MystDungeonSaveData m_saveData;

    public DungeonData()
    {
    }

    public void FirstSettingAfterPlay()
    {
        this.m_saveData = this.LoadMystDungeonData();
    }

    /// <summary>
    /// Writes one Myst child with an attribute per stage slot plus the counts, time and
    /// endless-training values, then one Event child per stage in the event list.
    /// </summary>
    public void GoogleSaveData(ref XmlDocument doc, ref XmlNode rootNode)
    {
        XmlElement newChild = doc.CreateElement("Dungeon");
        MystDungeonSaveData data = this.LoadMystDungeonData();
        XmlElement element2 = doc.CreateElement("Myst");
        for (int i = 0; i < data._mystStageList.Length; i++)
        {
            element2.SetAttribute(string.Format("Myst{0}", i), data._mystStageList[i].ToString());
        }
        element2.SetAttribute("CurrNum", data._currNumMyst.ToString());
        element2.SetAttribute("MaxNum", data._maxNumMyst.ToString());
        element2.SetAttribute("Time", data._lastMystSuppressionTime.totalSeconds.ToString());
        element2.SetAttribute("Endless", data._endlessTrainingIndex.ToString());
        element2.SetAttribute("EnableReset", data._enableEndlessTrainingReset.ToString());
        newChild.AppendChild(element2);
        List<int> eventDungeonList = this.LoadEventDungeonList();
        for (int j = 0; j < eventDungeonList.Count; j++)
        {
            EventDungeonSaveData data2 = this.LoadEventDungeonData(eventDungeonList[j]);
            XmlElement element3 = doc.CreateElement("Event");
            element3.SetAttribute("Index", data2._stageIndex.ToString());
            element3.SetAttribute("Start", data2._startTime.totalSeconds.ToString());
            element3.SetAttribute("Duration", data2._durationTime.totalSeconds.ToString());
            newChild.AppendChild(element3);
        }
        rootNode.AppendChild(newChild);
    }

    public void GoogleLoadData(XmlNode rootNode)
    {
        // Deletes the myst record, every listed event entry and the list itself before parsing, so
        // a missing Dungeon node leaves all three cleared.
        Util.DeleteBinaryFormat("DungeonSaveData");
        List<int> list = this.LoadEventDungeonList();
        for (int i = 0; i < list.Count; i++)
        {
            Util.DeleteBinaryFormat(string.Format("EventDungeonSaveData_{0}", list[i]));
        }
        Util.DeleteBinaryFormat("EventDungeonList");
        XmlNode node = rootNode.SelectSingleNode("Dungeon");
        if (node != null)
        {
            // The list was just deleted, so this load recreates it empty and the loop below
            // refills it.
            list = this.LoadEventDungeonList();
            for (int j = 0; j < node.ChildNodes.Count; j++)
            {
                XmlNode node2 = node.ChildNodes[j];
                switch (node2.Name)
                {
                    case "Myst":
                    {
                        // Loading after the delete yields the default record (3 slots, reset
                        // enabled), which the attributes then overwrite. Only Myst0 to Myst2 are
                        // matched, so any other slot attribute falls to the logged default.
                        MystDungeonSaveData data = this.LoadMystDungeonData();
                        foreach (XmlAttribute attribute in node2.Attributes)
                        {
                            switch (attribute.Name)
                            {
                                case "Myst0":
                                    data._mystStageList[0] = int.Parse(attribute.Value);
                                    break;
                                case "Myst1":
                                    data._mystStageList[1] = int.Parse(attribute.Value);
                                    break;
                                case "Myst2":
                                    data._mystStageList[2] = int.Parse(attribute.Value);
                                    break;
                                case "CurrNum":
                                    data._currNumMyst = int.Parse(attribute.Value);
                                    break;
                                case "MaxNum":
                                    data._maxNumMyst = int.Parse(attribute.Value);
                                    break;
                                case "Time":
                                    data._lastMystSuppressionTime.totalSeconds = int.Parse(attribute.Value);
                                    break;
                                case "Endless":
                                    data._endlessTrainingIndex = int.Parse(attribute.Value);
                                    break;
                                case "EnableReset":
                                    data._enableEndlessTrainingReset = bool.Parse(attribute.Value);
                                    break;
                                default:
                                    Debug.LogError("No Name!!!");
                                    break;
                            }
                        }
                        this.m_saveData = data;
                        this.SaveMystDungeonData(data);
                        break;
                    }

                    case "Event":
                    {
                        EventDungeonSaveData saveData = new EventDungeonSaveData();
                        foreach (XmlAttribute attribute2 in node2.Attributes)
                        {
                            switch (attribute2.Name)
                            {
                                case "Index":
                                    saveData._stageIndex = int.Parse(attribute2.Value);
                                    break;
                                case "Start":
                                    saveData._startTime.totalSeconds = int.Parse(attribute2.Value);
                                    break;
                                case "Duration":
                                    saveData._durationTime.totalSeconds = int.Parse(attribute2.Value);
                                    break;
                                default:
                                    Debug.LogError("No Name!!!");
                                    break;
                            }
                        }
                        this.SaveEventDungeonData(saveData);
                        // Each Event child is appended in document order; the list is saved once
                        // after the loop.
                        list.Add(saveData._stageIndex);
                        break;
                    }
                }
            }
            this.SaveEventDungeonList(list);
        }
    }

    public void SaveMystDungeonData(MystDungeonSaveData saveData)
    {
        Util.SaveBinaryFormat("DungeonSaveData", saveData);
    }

    /// <summary>
    /// When none is stored, creates, saves and returns a default record. It allows 3 myst stages,
    /// has a zero-filled stage array of that length and enables endless-training reset.
    /// </summary>
    public MystDungeonSaveData LoadMystDungeonData()
    {
        object obj2 = Util.LoadBinaryFormat("DungeonSaveData");
        if (obj2 == null)
        {
            MystDungeonSaveData data = new MystDungeonSaveData
            {
                _enableEndlessTrainingReset = true,
                _maxNumMyst = 3
            };
            data._mystStageList = new int[data._maxNumMyst];
            this.SaveMystDungeonData(data);
            return data;
        }
        return (MystDungeonSaveData) obj2;
    }

    public void SaveEventDungeonList(List<int> list)
    {
        Util.SaveBinaryFormat("EventDungeonList", list);
    }

    /// <summary>
    /// Stores and returns an empty list on first use.
    /// </summary>
    public List<int> LoadEventDungeonList()
    {
        object obj2 = Util.LoadBinaryFormat("EventDungeonList");
        if (obj2 == null)
        {
            List<int> list2 = new List<int>();
            this.SaveEventDungeonList(list2);
            return list2;
        }
        return (List<int>) obj2;
    }

    /// <summary>
    /// Entries are keyed by the record's own stage index, so saving two records with the same stage
    /// leaves one entry.
    /// </summary>
    public void SaveEventDungeonData(EventDungeonSaveData saveData)
    {
        Util.SaveBinaryFormat(string.Format("EventDungeonSaveData_{0}", saveData._stageIndex), saveData);
    }

    public EventDungeonSaveData LoadEventDungeonData(int stageIndex)
    {
        object obj2 = Util.LoadBinaryFormat(string.Format("EventDungeonSaveData_{0}", stageIndex));
        if (obj2 == null)
        {
            return null;
        }
        return (EventDungeonSaveData) obj2;
    }

    public void DeleteEventDungeonData(int stageIndex)
    {
        Util.DeleteBinaryFormat(string.Format("EventDungeonSaveData_{0}", stageIndex));
    }

    public void ResetEndlessTrainingIndex()
    {
        this.m_saveData = this.LoadMystDungeonData();
        this.m_saveData._endlessTrainingIndex = 0;
        this.SaveMystDungeonData(this.m_saveData);
    }

    public void AddEndlessTrainingIndex()
    {
        this.m_saveData = this.LoadMystDungeonData();
        this.m_saveData._endlessTrainingIndex++;
        this.SaveMystDungeonData(this.m_saveData);
    }

    public void SetEnableTrainingReset(bool enableReset)
    {
        this.m_saveData = this.LoadMystDungeonData();
        this.m_saveData._enableEndlessTrainingReset = enableReset;
        this.SaveMystDungeonData(this.m_saveData);
    }

    /// <summary>
    /// Stores the event index as the in-progress marker that IsStartEventDungeon reads back.
    /// </summary>
    public void StartEventDungeon(int eventIndex)
    {
        Util.SaveBinaryFormat("StartEventDungeon", eventIndex);
    }

    public void EndEventDungeon()
    {
        Util.SaveBinaryFormat("StartEventDungeon", -1);
    }

    /// <summary>
    /// Returns 0 when nothing was ever stored and -1 after EndEventDungeon.
    /// </summary>
    public int IsStartEventDungeon()
    {
        object obj2 = Util.LoadBinaryFormat("StartEventDungeon");
        if (obj2 == null)
        {
            return 0;
        }
        return (int) obj2;
    }

    public void StartMystDungeon(int mystIndex)
    {
        Util.SaveBinaryFormat("StartMystDungeon", mystIndex);
    }

    public void EndMystDungeon()
    {
        Util.SaveBinaryFormat("StartMystDungeon", -1);
    }

    /// <summary>
    /// Returns -1 both when nothing was stored and after EndMystDungeon.
    /// </summary>
    public int IsStartMystDungeon()
    {
        object obj2 = Util.LoadBinaryFormat("StartMystDungeon");
        if (obj2 == null)
        {
            return -1;
        }
        return (int) obj2;
    }

    public void StartEndlessDungeon()
    {
        Util.SaveBinaryFormat("StartEndlessDungeon", true);
    }

    public void EndEndlessDungeon()
    {
        Util.SaveBinaryFormat("StartEndlessDungeon", false);
    }

    /// <summary>
    /// A missing entry reads as false.
    /// </summary>
    public bool IsStartEndlessDungeon()
    {
        object obj2 = Util.LoadBinaryFormat("StartEndlessDungeon");
        if (obj2 == null)
        {
            return false;
        }
        return (bool) obj2;
    }

    public void SetLastSuppressionTime(TimeData data)
    {
        this.m_saveData = this.LoadMystDungeonData();
        this.m_saveData._lastMystSuppressionTime = data;
        this.SaveMystDungeonData(this.m_saveData);
    }

    /// <summary>
    /// Adds onto the stored time with TimeData's + operator instead of replacing it.
    /// </summary>
    public void AddLastSuppressionTime(TimeData data)
    {
        this.m_saveData = this.LoadMystDungeonData();
        this.m_saveData._lastMystSuppressionTime += data;
        this.SaveMystDungeonData(this.m_saveData);
    }

    /// <summary>
    /// Picks a CleanupMyst stage at random; Random.Range with int bounds excludes the upper bound,
    /// so any list position can be chosen. The stage goes into the first slot holding 0, which
    /// marks a free slot. The count goes up even when no slot was free.
    /// </summary>
    public void AddStage()
    {
        List<StageScript> mystList = ScriptManager.Instance.GetStageListByType(StageType.CleanupMyst);
        StageScript script = mystList[UnityEngine.Random.Range(0, mystList.Count)];
        this.m_saveData = this.LoadMystDungeonData();
        for (int i = 0; i < this.m_saveData._mystStageList.Length; i++)
        {
            if (this.m_saveData._mystStageList[i] == 0)
            {
                this.m_saveData._mystStageList[i] = script._stageIndex;
                break;
            }
        }
        this.m_saveData._currNumMyst++;
        this.SaveMystDungeonData(this.m_saveData);
    }

    /// <summary>
    /// Frees the slot by setting it back to 0 and lowers the count, so AddStage can refill it.
    /// </summary>
    public void CompleteMystStage(int arrayIndex)
    {
        this.m_saveData = this.LoadMystDungeonData();
        this.m_saveData._currNumMyst--;
        this.m_saveData._mystStageList[arrayIndex] = 0;
        this.SaveMystDungeonData(this.m_saveData);
    }

    public int endlessTriningIndex
    {
        get
        {
            return this.m_saveData._endlessTrainingIndex;
        }
    }

    public bool enableEndlessTrainingReset
    {
        get
        {
            return this.m_saveData._enableEndlessTrainingReset;
        }
    }

    /// <summary>
    /// Returns the cached array itself; writing into it changes m_saveData but reaches storage only
    /// with the next SaveMystDungeonData.
    /// </summary>
    public int[] mystStageList
    {
        get
        {
            return this.m_saveData._mystStageList;
        }
    }

    public TimeData lastMystSuppressionTime
    {
        get
        {
            return this.m_saveData._lastMystSuppressionTime;
        }
    }

    public int currNumMyst
    {
        get
        {
            return this.m_saveData._currNumMyst;
        }
    }

    public int maxNumMyst
    {
        get
        {
            return this.m_saveData._maxNumMyst;
        }
    }

    /// <summary>
    /// Returns true once the count reaches the limit, for example 3 of 3.
    /// </summary>
    public bool IsMaxMystStage()
    {
        return (this.m_saveData._currNumMyst >= this.m_saveData._maxNumMyst);
    }

	/// <summary>
	/// Reads straight from storage on each call, not from a cached copy.
	/// </summary>
	public List<int> GetEventDungeonList() {
		return LoadEventDungeonList();
	}

	/// <summary>
	/// A stage without an entry gets a new one and is added to the list; an existing entry keeps
	/// its list place and has its timer restarted. Either way the start becomes the current timer
	/// total and the duration becomes the stage script's _openTime in seconds.
	/// </summary>
	public void AddEventDungeon(int stageIndex) {
		EventDungeonSaveData saveData = this.LoadEventDungeonData(stageIndex);
		if(saveData == null)
		{
			saveData = new EventDungeonSaveData();
			List<int> list = this.LoadEventDungeonList();
			list.Add(stageIndex);
			this.SaveEventDungeonList(list);
		}
		StageScript stageScript = ScriptManager.Instance.GetStageScript(stageIndex);
		saveData._stageIndex = stageIndex;
		saveData._durationTime.totalSeconds = stageScript._openTime;
		saveData._startTime = TimerManager.Instance.totalSecond;
		this.SaveEventDungeonData(saveData);
	}

	/// <summary>
	/// A stage with no entry is logged and skipped, leaving the list untouched; otherwise the entry
	/// is deleted and the index is taken out of the list.
	/// </summary>
	public void RemoveEventDungeon(int stageIndex) {
		EventDungeonSaveData saveData = this.LoadEventDungeonData(stageIndex);
		if(saveData == null)
		{
			Debug.Log(string.Format("RemoveEventDungeon!! dungeon is null!! stageIndex={0}",stageIndex));
			return;
		}
		DeleteEventDungeonData(stageIndex);
		List<int> list = this.LoadEventDungeonList();
		list.Remove(stageIndex);
		SaveEventDungeonList(list);
	}

	/// <summary>
	/// Walks the list from the end, so the last match assigned is the earliest Masu stage in list
	/// order. With [7, 12] both Masu, 12 is taken first and then replaced by 7, and 7 is removed.
	/// With no Masu stage, stageIndex stays 0 and RemoveEventDungeon(0) runs.
	/// </summary>
	public void RemoveMasuDungeon() {
		int stageIndex = 0;
		List<int> list = GetEventDungeonList();
		for(int i=list.Count-1;i>=0;--i)
		{
			EventDungeonSaveData dungeonData = UserInfo.Instance.dungeonData.LoadEventDungeonData(list[i]);
			StageScript script = ScriptManager.Instance.GetStageScript(dungeonData._stageIndex);
			if(script._type != StageType.Masu)
				continue;
			stageIndex = script._stageIndex;
		}
		RemoveEventDungeon(stageIndex);
	}

	/// <summary>
	/// Removes each dungeon whose elapsed time, now minus start, has reached its duration. A
	/// dungeon started at 1000 with duration 3600 stays at 4599 and goes at 4600.
	/// </summary>
	public void RefreshEventDungeonData() {
		List<int> list = GetEventDungeonList();
		for(int i=list.Count-1; i>=0; --i)
		{
			EventDungeonSaveData dungeonData = UserInfo.Instance.dungeonData.LoadEventDungeonData(list[i]);
			if((TimerManager.Instance.totalSecond - dungeonData._startTime).totalSeconds < dungeonData._durationTime.totalSeconds)
				continue;
			UserInfo.Instance.dungeonData.RemoveEventDungeon(dungeonData._stageIndex);
		}
	}

	/// <summary>
	/// With checkCondition set, it goes on only when difficulty is at least Normal2 and the highest
	/// player level is at least 41. The roll from Util.GetRandomIntValue(0,100) must also be 25 or
	/// less, and no Masu dungeon may already be open. Without checkCondition every gate is skipped,
	/// so a Masu dungeon is added even while one is open.
	/// </summary>
	public void OpenMasuDungeon(bool checkCondition)
	{
		if(checkCondition)
		{
			if(ChanceManager.Instance.m_difficult < StageDifficult.Normal2)
				return;
			if(UserInfo.Instance.playerData.maxPlayerLevel < 41)
				return;
			int rate = Util.GetRandomIntValue(0,100);
			if( rate > 25)
				return;
			
			if(IsOpenMasuDungeon())
				return;
		}


		List<StageScript> masuList = ScriptManager.Instance.GetStageListByType(StageType.Masu);
		// Picks a Masu stage through Util.GetRandomIntValue; AddEventDungeon restarts its timer if
		// that stage already has an entry.
		int index = Util.GetRandomIntValue(0 , masuList.Count - 1);
		AddEventDungeon(masuList[index]._stageIndex);
		TownScene.Instance.m_masuPanel.OpenPanel();
	}

	/// <summary>
	/// Expired dungeons are removed first, so a Masu dungeon whose time ran out no longer counts as
	/// open.
	/// </summary>
	public bool IsOpenMasuDungeon()
	{
		UserInfo.Instance.dungeonData.RefreshEventDungeonData();
		List<int> list = GetEventDungeonList();
		for(int i=list.Count-1;i>=0; --i)
		{
			EventDungeonSaveData dungeonData = UserInfo.Instance.dungeonData.LoadEventDungeonData(list[i]);
			StageScript script = ScriptManager.Instance.GetStageScript(dungeonData._stageIndex);
			if(script._type == StageType.Masu)
				return true;
		}

		return false;
	}


}
