/*
 * Keeps the player's profile, activity counters and several separately stored values, each stored
 * through Util.SaveBinaryFormat under its own string key and read back with Util.LoadBinaryFormat,
 * where null means nothing stored yet. FirstSettingAfterPlay loads the profile into m_saveData and
 * makes sure the advertising flag array exists. The counter properties read and write m_saveData
 * and save the whole profile on every change. GoogleSaveData flattens the profile and the side
 * values into attributes of one Player XML element. GoogleLoadData reads such an element back,
 * passes the side values to their own save methods and saves the merged profile at the end.
 */
using UnityEngine;
using System.Xml;
using System.Collections.Generic;

public class PlayerData
{
    /// <summary>
    /// Null until FirstSettingAfterPlay, GoogleLoadData or one of the reloading setters assigns it,
    /// so the counter properties must not be used before then.
    /// </summary>
    private PlayerSaveData m_saveData;
    private static Dictionary<string, int> dl = new Dictionary<string, int>();

    public PlayerData() { }

    #region [ Setting ]
    /// <summary>
    /// Must run before the counter properties are used, since they dereference m_saveData.
    /// LoadPlayerData returns a new, already saved default profile when none is stored.
    /// </summary>
    public void FirstSettingAfterPlay()
    {
        m_saveData = LoadPlayerData();
        bool[] advertisingDatas = LoadAdvertisingData();
        // LoadAdvertisingData does not create the flags, so the first run creates 25 false entries
        // here. SaveAdvertisingData and ResetAdvertisingData rely on this array existing.
        if (advertisingDatas == null)
        {
            advertisingDatas = new bool[25];
            Util.SaveBinaryFormat("AdvertisingSaveData", advertisingDatas);
        }
    }
    #endregion


    /// <summary>
    /// Save / Load 플레이어
    /// </summary>
    public void GoogleSaveData(ref XmlDocument doc, ref XmlNode rootNode)
    {
        // Every value is written with ToString so GoogleLoadData can read it back with int.Parse,
        // bool.Parse or Enum.Parse under the same attribute name. Renaming an attribute on one
        // side only sends it to the error-logging default branch on load.
        XmlElement playerDataNode = doc.CreateElement("Player");

        playerDataNode.SetAttribute("Language", ScriptManager.Instance.languageIndex.ToString());
        playerDataNode.SetAttribute("Name", m_saveData._name);
        playerDataNode.SetAttribute("MaxActionPoint", m_saveData._maxActionPoint.ToString());
        // Only the seconds count of the TimeData is written; GoogleLoadData puts it back into the
        // existing _lastActionPointTime.
        playerDataNode.SetAttribute("LastActionPointTime", m_saveData._lastActionPointTime.totalSeconds.ToString());
        playerDataNode.SetAttribute("MaxPlayerLevel", m_saveData._maxPlayerLevel.ToString());

        playerDataNode.SetAttribute("NumBattle", m_saveData._numBattle.ToString());
        playerDataNode.SetAttribute("NumVictory", m_saveData._numVictory.ToString());
        playerDataNode.SetAttribute("NumLose", m_saveData._numLose.ToString());

        playerDataNode.SetAttribute("NumEnhance", m_saveData._numEnhance.ToString());
        playerDataNode.SetAttribute("NumLevelUpUnit", m_saveData._numLevelUpUnit.ToString());
        playerDataNode.SetAttribute("NumCombination", m_saveData._numCombination.ToString());

        playerDataNode.SetAttribute("NumLearnSkill", m_saveData._numLearnSkill.ToString());
        playerDataNode.SetAttribute("NumRemoveSkill", m_saveData._numRemoveSkill.ToString());
        playerDataNode.SetAttribute("NumStrengthenSkill", m_saveData._numStrengthenSkill.ToString());

        playerDataNode.SetAttribute("NumCompleteQuest", m_saveData._numCompleteQuest.ToString());
        playerDataNode.SetAttribute("NumCleanupMyst", m_saveData._numCleanupMyst.ToString());
        playerDataNode.SetAttribute("NumEndlessTraining", m_saveData._numEndlessTraining.ToString());
        playerDataNode.SetAttribute("NumUseEventDungeon", m_saveData._numUseEventDungeon.ToString());

        playerDataNode.SetAttribute("NumCompleteArbeit", m_saveData._numCompleteArbeit.ToString());
        playerDataNode.SetAttribute("NumGiveupArbeit", m_saveData._numGiveupArbeit.ToString());

        playerDataNode.SetAttribute("NumEvolution", m_saveData._numEvolution.ToString());
        playerDataNode.SetAttribute("NumBuyShop", m_saveData._numBuyShop.ToString());

        // These values live outside PlayerSaveData under their own keys, so they are read through
        // their load methods. The VIP start day is -1 when no ticket is active, and each Enable
        // attribute is the stored flag, or false when nothing is stored.
        playerDataNode.SetAttribute("BuyCrystal", GetBuyCrystal().ToString());

        playerDataNode.SetAttribute("VipStartDay", LoadVipTicketStartDay().ToString());

        playerDataNode.SetAttribute("EnableDefender", LoadEnablePlayerType(UnitType.Defender).ToString());
        playerDataNode.SetAttribute("EnableAttacker", LoadEnablePlayerType(UnitType.Attacker).ToString());
        playerDataNode.SetAttribute("EnableRanger", LoadEnablePlayerType(UnitType.Ranger).ToString());
        playerDataNode.SetAttribute("EnableMagician", LoadEnablePlayerType(UnitType.Magician).ToString());
        playerDataNode.SetAttribute("EnableHealer", LoadEnablePlayerType(UnitType.Healer).ToString());

        playerDataNode.SetAttribute("ResetAdvertisingTime", LoadAdvertisingResetTime().ToString());

        rootNode.AppendChild(playerDataNode);
    }

    /// <summary>
    /// Starts from the locally stored profile, so fields whose attributes are absent keep their
    /// local values, and the merged profile is saved once after the loop. A missing Player element
    /// leaves storage untouched. int.Parse, bool.Parse and Enum.Parse throw on malformed text,
    /// which ends the loop before SavePlayerData runs; values already passed to their own save
    /// methods stay written.
    /// </summary>
    public void GoogleLoadData(XmlNode rootNode)
    {
        m_saveData = LoadPlayerData();

        XmlNode playerDataNode = rootNode.SelectSingleNode("Player");
        if (playerDataNode == null) return;

        for (int i = 0; i < playerDataNode.Attributes.Count; i++)
        {
            XmlAttribute attribute = playerDataNode.Attributes[i];
            switch (attribute.Name)
            {
                case "Language":
                    // The language goes to ScriptManager rather than into m_saveData.
                    ScriptManager.Instance.SaveLanguageData((LanguageIndex)System.Enum.Parse(typeof(LanguageIndex), attribute.Value));
                    break;

                case "Name":
                    m_saveData._name = attribute.Value;
                    break;

                case "MaxActionPoint":
                    m_saveData._maxActionPoint =  int.Parse(attribute.Value);
                    break;

                case "LastActionPointTime":
                    m_saveData._lastActionPointTime.totalSeconds = int.Parse(attribute.Value);
                    break;

                case "MaxPlayerLevel":
                    m_saveData._maxPlayerLevel = int.Parse(attribute.Value);
                    break;

                case "NumBattle":
                    m_saveData._numBattle = int.Parse(attribute.Value);
                    break;

                case "NumVictory":
                    m_saveData._numVictory = int.Parse(attribute.Value);
                    break;

                case "NumLose":
                    m_saveData._numLose = int.Parse(attribute.Value);
                    break;

                case "NumEnhance":
                    m_saveData._numEnhance = int.Parse(attribute.Value);
                    break;

                case "NumLevelUpUnit":
                    m_saveData._numLevelUpUnit = int.Parse(attribute.Value);
                    break;

                case "NumCombination":
                    m_saveData._numCombination = int.Parse(attribute.Value);
                    break;

                case "NumLearnSkill":
                    m_saveData._numLearnSkill = int.Parse(attribute.Value);
                    break;

                case "NumRemoveSkill":
                    m_saveData._numRemoveSkill = int.Parse(attribute.Value);
                    break;

                case "NumStrengthenSkill":
                    m_saveData._numStrengthenSkill = int.Parse(attribute.Value);
                    break;

                case "NumCompleteQuest":
                    m_saveData._numCompleteQuest = int.Parse(attribute.Value);
                    break;

                case "NumCleanupMyst":
                    m_saveData._numCleanupMyst = int.Parse(attribute.Value);
                    break;

                case "NumEndlessTraining":
                    m_saveData._numEndlessTraining = int.Parse(attribute.Value);
                    break;

                case "NumUseEventDungeon":
                    m_saveData._numUseEventDungeon = int.Parse(attribute.Value);
                    break;

                case "NumCompleteArbeit":
                    m_saveData._numCompleteArbeit = int.Parse(attribute.Value);
                    break;

                case "NumGiveupArbeit":
                    m_saveData._numGiveupArbeit = int.Parse(attribute.Value);
                    break;

                case "NumEvolution":
                    m_saveData._numEvolution =  int.Parse(attribute.Value);
                    break;

                case "NumBuyShop":
                    m_saveData._numBuyShop =  int.Parse(attribute.Value);
                    break;

                case "BuyCrystal":
                    // BuyCrystal adds to the locally stored count instead of replacing it. With 4
                    // stored locally and an attribute of 10, the result is 14.
                    BuyCrystal(int.Parse(attribute.Value));
                    break;

                case "VipStartDay":
                    SaveVipTicketStartDay(int.Parse(attribute.Value));
                    break;

                case "EnableDefender":
                    // A false flag is ignored, so loading can only enable a unit type and never
                    // clears one already enabled locally.
                    if(bool.Parse(attribute.Value))
                        SaveEnablePlayerType(UnitType.Defender);
                    break;

                case "EnableAttacker":
                    if (bool.Parse(attribute.Value))
                        SaveEnablePlayerType(UnitType.Attacker);
                    break;

                case "EnableRanger":
                    if (bool.Parse(attribute.Value))
                        SaveEnablePlayerType(UnitType.Ranger);
                    break;

                case "EnableMagician":
                    if (bool.Parse(attribute.Value))
                        SaveEnablePlayerType(UnitType.Magician);
                    break;

                case "EnableHealer":
                    if (bool.Parse(attribute.Value))
                        SaveEnablePlayerType(UnitType.Healer);
                    break;

                case "ResetAdvertisingTime":
                    SaveAdvertisingResetTime(int.Parse(attribute.Value));
                    break;

                // An unknown attribute name is logged and skipped, and the loop continues with the
                // next attribute.
                default: Debug.LogError("No Name!!!"); break;
            }
        }

        SavePlayerData(m_saveData);
    }


    #region [ Player ]
    public void SavePlayerData(PlayerSaveData saveData)
    {
        Util.SaveBinaryFormat("PlayerSaveData", saveData);
    }

    /// <summary>
    /// Never returns null. When nothing is stored, a default PlayerSaveData is created, saved
    /// immediately and returned.
    /// </summary>
    public PlayerSaveData LoadPlayerData()
    {
        object data = Util.LoadBinaryFormat("PlayerSaveData");
        if (data == null)
        {
            PlayerSaveData saveData = new PlayerSaveData();
            SavePlayerData(saveData);
            return saveData;
        }

        return (PlayerSaveData)data;
    }

    /// <summary>
    /// The getter falls back to "Player" while no profile is loaded. Like the maxActionPoint,
    /// lastActionPointTime and maxPlayerLevel setters, this setter reloads the profile from storage
    /// before writing, so it works before FirstSettingAfterPlay and replaces m_saveData with the
    /// stored copy.
    /// </summary>
    public string playerName
    {
        get 
        {
            if (m_saveData == null)
                return "Player";

            return m_saveData._name; 
        }
        set
        {
            m_saveData = LoadPlayerData();
            m_saveData._name = value;
            SavePlayerData(m_saveData);
        }
    }

    /// <summary>
    /// True once the inventory's current action points reach or exceed maxActionPoint. For example,
    /// 30 of a maximum of 30 returns true, and 29 returns false.
    /// </summary>
    public bool IsMaxActionPoint()
    {
        if (UserInfo.Instance.invenData.actionPoint < maxActionPoint) return false;
        return true;
    }

    public int maxActionPoint
    {
        get { return m_saveData._maxActionPoint; }
        set
        {
            m_saveData = LoadPlayerData();
            m_saveData._maxActionPoint = value;
            SavePlayerData(m_saveData);
        }
    }

    public TimeData lastActionPointTime
    {
        get { return m_saveData._lastActionPointTime; }
        set
        {
            m_saveData = LoadPlayerData();
            m_saveData._lastActionPointTime = value;
            SavePlayerData(m_saveData);
        }
    }

    public int maxPlayerLevel
    {
        get { return m_saveData._maxPlayerLevel; }
        set
        {
            m_saveData = LoadPlayerData();
            m_saveData._maxPlayerLevel = value;
            SavePlayerData(m_saveData);
        }
    }

    /// <summary>
    /// From here on the counter setters change m_saveData directly without reloading and save the
    /// whole profile on each assignment, so an increment such as numBattle++ costs one full save.
    /// </summary>
    public int numBattle
    {
        get { return m_saveData._numBattle; }
        set
        {
            m_saveData._numBattle = value;
            SavePlayerData(m_saveData);
        }
    }


    public int numVictory
    {
        get { return m_saveData._numVictory; }
        set
        {
            m_saveData._numVictory = value;
            SavePlayerData(m_saveData);
        }
    }


    public int numLose
    {
        get { return m_saveData._numLose; }
        set
        {
            m_saveData._numLose = value;
            SavePlayerData(m_saveData);
        }
    }

    public int numEnhance
    {
        get { return m_saveData._numEnhance; }
        set
        {
            m_saveData._numEnhance = value;
            SavePlayerData(m_saveData);
        }
    }

    public int numLevelUpUnit
    {
        get { return m_saveData._numLevelUpUnit; }
        set
        {
            m_saveData._numLevelUpUnit = value;
            SavePlayerData(m_saveData);
        }
    }


    public int numCombination
    {
        get { return m_saveData._numCombination; }
        set
        {
            m_saveData._numCombination = value;
            SavePlayerData(m_saveData);
        }
    }

    public int numLearnSkill
    {
        get { return m_saveData._numLearnSkill; }
        set
        {
            m_saveData._numLearnSkill = value;
            SavePlayerData(m_saveData);
        }
    }


    public int numRemoveSkill
    {
        get { return m_saveData._numRemoveSkill; }
        set
        {
            m_saveData._numRemoveSkill = value;
            SavePlayerData(m_saveData);
        }
    }


    public int numStrengthenSkill
    {
        get { return m_saveData._numStrengthenSkill; }
        set
        {
            m_saveData._numStrengthenSkill = value;
            SavePlayerData(m_saveData);
        }
    }

    public int numCompleteQuest
    {
        get { return m_saveData._numCompleteQuest; }
        set
        {
            m_saveData._numCompleteQuest = value;
            SavePlayerData(m_saveData);
        }
    }

    public int numCleanupMyst
    {
        get { return m_saveData._numCleanupMyst; }
        set
        {
            m_saveData._numCleanupMyst = value;
            SavePlayerData(m_saveData);
        }
    }

    public int numEndlessTraining
    {
        get { return m_saveData._numEndlessTraining; }
        set
        {
            m_saveData._numEndlessTraining = value;
            SavePlayerData(m_saveData);
        }
    }

    public int numUseEventDungeon
    {
        get { return m_saveData._numUseEventDungeon; }
        set
        {
            m_saveData._numUseEventDungeon = value;
            SavePlayerData(m_saveData);
        }
    }


    public int numCompleteArbeit
    {
        get { return m_saveData._numCompleteArbeit; }
        set
        {
            m_saveData._numCompleteArbeit = value;
            SavePlayerData(m_saveData);
        }
    }

    public int numGiveupArbeit
    {
        get { return m_saveData._numGiveupArbeit; }
        set
        {
            m_saveData._numGiveupArbeit = value;
            SavePlayerData(m_saveData);
        }
    }

    public int numEvolution
    {
        get { return m_saveData._numEvolution; }
        set
        {
            m_saveData._numEvolution = value;
            SavePlayerData(m_saveData);
        }
    }


    public int numBuyShop
    {
        get { return m_saveData._numBuyShop; }
        set
        {
            m_saveData._numBuyShop = value;
            SavePlayerData(m_saveData);
        }
    }
    #endregion


    #region [ AdvertisingSaveData ]
    /// <summary>
    /// The cool-down time is stored under its own key. When nothing is stored, loading creates,
    /// saves and returns a fresh TimeData.
    /// </summary>
    public void SaveAdvertisingCoolTime(TimeData time)
    {
        Util.SaveBinaryFormat("AdvertisingCoolTime", time);
    }

    public TimeData LoadAdvertisingCoolTime()
    {
        object data = Util.LoadBinaryFormat("AdvertisingCoolTime");
        if (data == null)
        {
            TimeData time = new TimeData();
            SaveAdvertisingCoolTime(time); return time;
        }


        return (TimeData)data;
    }


    public void SaveAdvertisingResetTime(int time)
    {
        Util.SaveBinaryFormat("AdvertisingResetTime", time);
    }

    /// <summary>
    /// Defaults to 0 and saves that default, so later loads find a value.
    /// </summary>
    public int LoadAdvertisingResetTime()
    {
        object data = Util.LoadBinaryFormat("AdvertisingResetTime");
        if (data == null) { SaveAdvertisingResetTime(0); return 0; }

        return (int)data;
    }


    /// <summary>
    /// Marks one slot as used. arrayIndex must lie within the 25 entries created by
    /// FirstSettingAfterPlay.
    /// </summary>
    public void SaveAdvertisingData(int arrayIndex)
    {
        bool[] datas = LoadAdvertisingData();
        datas[arrayIndex] = true;

        Util.SaveBinaryFormat("AdvertisingSaveData", datas);
    }

    /// <summary>
    /// Returns null when nothing is stored, unlike most loaders here, which create a default.
    /// </summary>
    public bool[] LoadAdvertisingData()
    {
        object data = Util.LoadBinaryFormat("AdvertisingSaveData");
        if (data == null) return null;

        return (bool[])data;
    }

    /// <summary>
    /// Clears every flag but keeps the array length. It needs the array created by
    /// FirstSettingAfterPlay.
    /// </summary>
    public void ResetAdvertisingData()
    {
        bool[] datas = LoadAdvertisingData();
        for (int i = 0; i < datas.Length; i++)
            datas[i] = false;

        Util.SaveBinaryFormat("AdvertisingSaveData", datas);
    }

    #endregion


    #region [ Item ]
    public List<int> GetUseItemList()
    {
        return (List<int>)Util.LoadBinaryFormat("UseItemList");
    }

    /// <summary>
    /// Per-item counters use keys built from the index, so item 3 uses "UseItem3". With 2 stored,
    /// UseItem(3, 5) saves 7. GetUseItem reports 0 for items never used.
    /// </summary>
    public void UseItem(int itemIndex, int num)
    {
        int useNum = GetUseItem(itemIndex);
        useNum += num;
        Util.SaveBinaryFormat(string.Format("UseItem{0}", itemIndex), useNum);
    }

    public int GetUseItem(int itemIndex)
    {
        object data = Util.LoadBinaryFormat(string.Format("UseItem{0}", itemIndex));
        if (data == null) return 0;

        return (int)data;
    }

    /// <summary>
    /// Crystal purchases accumulate: each call adds num to the stored total, which starts at 0.
    /// </summary>
    public void BuyCrystal(int num)
    {
        int useNum = GetBuyCrystal();
        useNum += num;
        Util.SaveBinaryFormat("BuyCrystal", useNum);
    }

    public int GetBuyCrystal()
    {
        object data = Util.LoadBinaryFormat("BuyCrystal");
        if (data == null) return 0;

        return (int)data;
    }
    #endregion


    #region [ Vip ]
    /// <summary>
    /// -1 marks that no ticket is active, so any other stored start day counts as an active VIP.
    /// </summary>
    public bool IsApplyVip()
    {
        int svd = LoadVipTicketStartDay();
        if (svd == -1) return false;

        return true;
    }

    /// <summary>
    /// A ticket lasts 30 days from its start day. Started on day 10, with TimerManager's
    /// _durationDay at 25, it has 15 days left.
    /// </summary>
    public int GetRemainVipDay()
    {
        int svd = LoadVipTicketStartDay();
        int cd = TimerManager.Instance._durationDay;

        return (svd + 30) - cd;
    }

    /// <summary>
    /// Clears the ticket by storing -1 once 30 days have passed. A ticket started on day 10
    /// survives through day 39 and is cleared when currDay reaches 40.
    /// </summary>
    public void CheckVipTicket(int currDay)
    {
        int svd = LoadVipTicketStartDay();
        if (svd == -1) return;

        if (svd + 30 > currDay) return;

        SaveVipTicketStartDay(-1);
    }


    public void SaveVipTicketStartDay(int currDay)
    {
        Util.SaveBinaryFormat("VipTicketStartDay", currDay);
    }

    /// <summary>
    /// When nothing is stored, -1 is saved and returned, so a first load reports no ticket.
    /// </summary>
    public int LoadVipTicketStartDay()
    {
        object data = Util.LoadBinaryFormat("VipTicketStartDay");
        if (data == null) { SaveVipTicketStartDay(-1); return -1; }

        return (int)data;
    }
    #endregion


    #region [ Stage ]
    public void SaveEnterStageList(List<int> list)
    {
        Util.SaveBinaryFormat("StageEnterList", list);
    }

    /// <summary>
    /// Returns the indices of stages entered at least once. An empty list is created and saved on
    /// first use.
    /// </summary>
    public List<int> LoadEnterStageList()
    {
        List<int> list;
        object data = Util.LoadBinaryFormat("StageEnterList");
        if (data == null) { list = new List<int>(); SaveEnterStageList(list); }
        else list = (List<int>)data;

        return list;
    }

    public void SaveEnterStage(int stageIndex, int[] enterStage)
    {
        Util.SaveBinaryFormat(string.Format("StageEnter{0}", stageIndex), enterStage);
    }

    public int[] LoadEnterStage(int stageIndex)
    {
        object data = Util.LoadBinaryFormat(string.Format("StageEnter{0}", stageIndex));
        if (data == null) return null;

        return (int[])data;
    }

    /// <summary>
    /// The first entry to a stage adds it to the list and starts a five-slot counter array, one
    /// slot per difficulty; later entries load the stored array. The difficulty's int value indexes
    /// that array, so it must be 0 to 4. For example, entering stage 2 on difficulty 1 twice stores
    /// {0, 2, 0, 0, 0} under "StageEnter2".
    /// </summary>
    public void EnterStage(int stageIndex, StageDifficult difficult)
    {
        List<int> list = LoadEnterStageList();
        int[] enterStage;
        if (!list.Contains(stageIndex))
        {
            list.Add(stageIndex);
            SaveEnterStageList(list);
            enterStage = new int[] { 0, 0, 0, 0, 0 };
        }
        else enterStage = LoadEnterStage(stageIndex);

        enterStage[(int)difficult]++;
        SaveEnterStage(stageIndex, enterStage);
    }




    /// <summary>
    /// Only ever stores true, under a key that embeds the enum member name, such as
    /// "EnablePlayerDefender". LoadEnablePlayerType reports false for types never saved.
    /// </summary>
    public void SaveEnablePlayerType(UnitType type)
    {
        Util.SaveBinaryFormat(string.Format("EnablePlayer{0}", type), true);
    }

    public bool LoadEnablePlayerType(UnitType type)
    {
        object data = Util.LoadBinaryFormat(string.Format("EnablePlayer{0}", type));
        if (data == null) return false;

        return (bool)data;
    }

    public void SaveStageLineupIndex(StageLineupIndex index)
    {
        Util.SaveBinaryFormat("StageLineupIndex", index);
    }

    /// <summary>
    /// Defaults to StageLineupIndex.Name without saving that default.
    /// </summary>
    public StageLineupIndex LoadStageLineupIndex()
    {
        object data = Util.LoadBinaryFormat("StageLineupIndex");
        if (data == null) return StageLineupIndex.Name;

        return (StageLineupIndex)data;
    }
    #endregion
}
