/*
 * A Unity component that loads every game data table in Awake and then answers lookups into them.
 * Awake publishes the component as the static Instance before loading, because loaders such as
 * QuestScript.LoadScript call Instance.GetText while they run. The saved language is read first,
 * and GetText picks the text column for that language, falling back to Korean. SaveLanguageData
 * stores a new choice and, unless the choice is None, clears and reloads the skill, unit, item,
 * stage and quest tables so that text resolved at load time follows the new language. The list
 * getters hand out the stored collections themselves, so changes made by a caller alter the shared
 * data.
 */
using UnityEngine;
using System.Xml;
using System.Collections.Generic;

// 스크립트 관련 정보들을 가지고 있음.
public class ScriptManager : FFMonoBehaviour
{
    // 인스턴스.
    #region 
    static ScriptManager instance;
    /// <summary>
    /// Null until some ScriptManager's Awake has run; if several instances awake, the last one is
    /// kept.
    /// </summary>
    public static ScriptManager Instance
    {
        get
        {
            return instance;
        }
    }
    #endregion
    // 인스턴스.

    // 유닛 정보.
    #region 
    Dictionary<int, UnitScript> m_unitScriptList = new Dictionary<int, UnitScript>();
    /// <summary>
    /// The same unit objects as m_unitScriptList, keyed by index name and kept in sorted key order.
    /// </summary>
    SortedDictionary<string, UnitScript> m_unitScriptListByIndexName = new SortedDictionary<string, UnitScript>();
    /// <summary>
    /// One list per unit category, filled by UnitScript.LoadUnitScript.
    /// </summary>
    Dictionary<UnitCategory1, List<UnitScript>> m_unitScriptListByCategory = new Dictionary<UnitCategory1, List<UnitScript>>();
    #endregion
    // 유닛 정보.

    // 스킬 정보.
    Dictionary<int, SkillScript> m_skillScriptList = new Dictionary<int, SkillScript>();
    SortedDictionary<string, SkillScript> m_skillScriptListByIndexName = new SortedDictionary<string, SkillScript>();

    // 유닛 레벨 정보(주로 하드코딩된 정보).
    Dictionary<int, UnitLevelData[]> m_levelDataList = new Dictionary<int, UnitLevelData[]>();

    // 유닛 레벨 경험치 정보(레벨하고 매칭).
    Dictionary<int, LevelExpTable> m_levelExpTable = new Dictionary<int, LevelExpTable>();

    // 아이템 정보.
    Dictionary<ItemDropType, List<ItemScript>> m_itemScriptListByGrade = new Dictionary<ItemDropType, List<ItemScript>>();
    Dictionary<ItemType, List<ItemScript>> m_itemScriptListByType = new Dictionary<ItemType, List<ItemScript>>();
    /// <summary>
    /// The item dictionaries all hold the same ItemScript objects, grouped by drop grade and type,
    /// or keyed by number and by index name.
    /// </summary>
    Dictionary<int, ItemScript> m_itemScriptList = new Dictionary<int, ItemScript>();
    SortedDictionary<string, ItemScript> m_itemScriptListByIndexName = new SortedDictionary<string, ItemScript>();

    // 스테이지 정보.
    Dictionary<StageType, List<StageScript>> m_stageScriptListByType = new Dictionary<StageType,List<StageScript>>();
    Dictionary<int, StageScript> m_stageScriptList = new Dictionary<int, StageScript>();
    SortedDictionary<string, StageScript> m_stageScriptListByIndexName = new SortedDictionary<string, StageScript>();

    // 보상 정보.
    Dictionary<QuestType, List<QuestScript>> m_questScriptListByType = new Dictionary<QuestType, List<QuestScript>>();
    /// <summary>
    /// The quest indexes are filled together by QuestScript.LoadScript, which uses Dictionary.Add
    /// and so requires them to be empty of the keys it inserts.
    /// </summary>
    Dictionary<int, QuestScript> m_questScriptList = new Dictionary<int, QuestScript>();
    SortedDictionary<string, QuestScript> m_questScriptListByIndexName = new SortedDictionary<string, QuestScript>();

    // 상점 정보.
    Dictionary<int, ShopScript> m_shopScriptList = new Dictionary<int, ShopScript>();
    /// <summary>
    /// Per-category shop lists; see ShopScript.LoadScript.
    /// </summary>
    Dictionary<ShopCategory, List<ShopScript>> m_shopScriptListByCategory = new Dictionary<ShopCategory, List<ShopScript>>();

    // 강화 상점 정보.
    Dictionary<EnhanceStatusIndex, EnhanceSkillScript> m_enhanceSkillScriptList = new Dictionary<EnhanceStatusIndex, EnhanceSkillScript>();

    // 문자열 테이블.
    Dictionary<string, TextScript> m_textInfoList = new Dictionary<string, TextScript>();

    // 스킬 이벤트.
    Dictionary<string, TextAsset> m_skillEventScriptList = new Dictionary<string, TextAsset>();

    // 조합.
    Dictionary<string, CombinationScript> m_combinationScriptList = new Dictionary<string, CombinationScript>();

    // 업적.
    Dictionary<AchiveIndex, AchiveScript> m_achiveScript = new Dictionary<AchiveIndex, AchiveScript>();

    // QuestChat
    Dictionary<string, QuestChatScript> m_questChatList = new Dictionary<string, QuestChatScript>();

    // 유니티 게임 오브젝트 이벤트.
    #region 
    public override void Awake()
    {
        // Base initialisation runs before anything here.
        base.Awake();

        // Must precede every loader below, since quest loading resolves names through
        // Instance.GetText.
        ScriptManager.instance = this;

        // 다국어 정보
        // 텍스트 리스트를 로딩하기 전에 먼저 해준다.
        this.languageIndex = LoadLanguageData();

        // The text tables load before the data tables because quest names are looked up in
        // m_textInfoList while quests load; every text file merges into this one dictionary.
        TextScript.LoadScript("GameData/Lang/UIText", m_textInfoList);
        TextScript.LoadScript("GameData/Lang/CharacterText", m_textInfoList);
        TextScript.LoadScript("GameData/Lang/SkillText", m_textInfoList);
        TextScript.LoadScript("GameData/Lang/ItemText", m_textInfoList);
        TextScript.LoadScript("GameData/Lang/StageText", m_textInfoList);
        TextScript.LoadScript("GameData/Lang/QuestText", m_textInfoList);
        TextScript.LoadScript("GameData/Lang/EnhanceExplainText", m_textInfoList);
        TextScript.LoadScript("GameData/Lang/AchiveText", m_textInfoList);
        TextScript.LoadScript("GameData/Lang/QuestSelectChat", m_textInfoList);

        // Skills, units, items, stages, quests and achievements are loaded from XML-style lists;
        // this is the same order SaveLanguageData uses for its reload.
        SkillScript.LoadSkillScript("GameData/SkillScriptList", ref m_skillScriptList, ref m_skillScriptListByIndexName);
        UnitScript.LoadUnitScript("GameData/UnitScriptList", m_unitScriptList, m_unitScriptListByIndexName, m_unitScriptListByCategory);
        ItemScript.LoadScript("GameData/ItemScriptList", m_itemScriptListByGrade, m_itemScriptListByType, m_itemScriptList, m_itemScriptListByIndexName);
        StageScript.LoadScript("GameData/StageScriptList", m_stageScriptList, m_stageScriptListByType, m_stageScriptListByIndexName);
        QuestScript.LoadScript("GameData/QuestScriptList", m_questScriptList, m_questScriptListByType, m_questScriptListByIndexName);
        AchiveScript.LoadScript("GameData/AchiveScriptList", m_achiveScript);

        UnitLevelData.LoadScript("GameData/CsvScript/BalanceStat", m_levelDataList);

        LevelExpTable.LoadScript("GameData/CsvScript/LevelExpTable", m_levelExpTable);

        ShopScript.LoadScript("GameData/ShopScriptList", m_shopScriptList, m_shopScriptListByCategory);

        EnhanceSkillScript.LoadScript("GameData/CsvScript/EnhanceSkillScript", m_enhanceSkillScriptList);

        // The skill event assets are stored unparsed; GetSkillEventScript parses one each time it
        // is requested.
        SkillEventScript.LoadScript("GameData/SkillEvent", m_skillEventScriptList);
        CombinationScript.LoadScript("GameData/Combination", m_combinationScriptList);

        // All six chat files share one dictionary; QuestChatScript.LoadScript logs a repeated key
        // and lets the later file overwrite it.
        QuestChatScript.LoadScript("GameData/Lang/QuestMainChat", m_questChatList);
        QuestChatScript.LoadScript("GameData/Lang/QuestStoryChat", m_questChatList);
        QuestChatScript.LoadScript("GameData/Lang/QuestDailyChat", m_questChatList);
        QuestChatScript.LoadScript("GameData/Lang/QuestExplainChat", m_questChatList);
        QuestChatScript.LoadScript("GameData/Lang/QuestStageChat", m_questChatList);
        QuestChatScript.LoadScript("GameData/Lang/QuestUnitChat", m_questChatList);
    }
    #endregion
    // 유니티 게임 오브젝트 이벤트.

    // 언어 이벤트.
    #region
    public void SaveLanguageData(LanguageIndex saveData)
    {
        // Set before the reload below so GetText already answers in the new language while names
        // are resolved.
        this.languageIndex = saveData;

        // The choice is written even when it is None; LoadLanguageData relies on this to create
        // the save file on first run.
        Util.SaveBinaryFormat("LanguageSaveData", saveData);

        // 언어가 지정되지 않은 경우.
        // => 이 경우는 리소스 파일을 다시 읽을 필요가 없으므로 해당 처리를 하지 않는다.
        if (this.languageIndex == LanguageIndex.None)
        {
            // Also the path taken from Awake through LoadLanguageData on first run, so no reload
            // happens before Awake's own loading.
            return;
        }

        // 다시 로딩하기 전에 리스트를 비운다.
        #region
        m_skillScriptList.Clear();
        m_skillScriptListByIndexName.Clear();

        m_unitScriptList.Clear();
        m_unitScriptListByIndexName.Clear();
        m_unitScriptListByCategory.Clear();

        m_itemScriptListByGrade.Clear();
        m_itemScriptListByType.Clear();
        m_itemScriptList.Clear();
        m_itemScriptListByIndexName.Clear();

        m_stageScriptList.Clear();
        m_stageScriptListByType.Clear();
        m_stageScriptListByIndexName.Clear();

        m_questScriptList.Clear();
        m_questScriptListByType.Clear();
        m_questScriptListByIndexName.Clear();
        #endregion
        // 다시 로딩하기 전에 리스트를 비운다.

        SkillScript.LoadSkillScript("GameData/SkillScriptList", ref m_skillScriptList, ref m_skillScriptListByIndexName);
        UnitScript.LoadUnitScript("GameData/UnitScriptList", m_unitScriptList, m_unitScriptListByIndexName, m_unitScriptListByCategory);
        ItemScript.LoadScript("GameData/ItemScriptList", m_itemScriptListByGrade, m_itemScriptListByType, m_itemScriptList, m_itemScriptListByIndexName);
        StageScript.LoadScript("GameData/StageScriptList", m_stageScriptList, m_stageScriptListByType, m_stageScriptListByIndexName);
        QuestScript.LoadScript("GameData/QuestScriptList", m_questScriptList, m_questScriptListByType, m_questScriptListByIndexName);

    }

    /// <summary>
    /// Returns the stored language, or, when nothing is saved, stores and returns None; the cast
    /// throws if the saved object is not a LanguageIndex.
    /// </summary>
    public LanguageIndex LoadLanguageData()
    {
        object saveData = Util.LoadBinaryFormat("LanguageSaveData");

        // 저장된 파일이 없다면..
        if (saveData == null)
        {
            this.SaveLanguageData(LanguageIndex.None);
            return LanguageIndex.None; 
        }

        return (LanguageIndex)saveData;
    }
    #endregion
    // 언어 이벤트.

    // 유닛.
    #region 
    public UnitScript GetUnitScript(int unitIndex)
    {
        // A missing key is logged and yields null; the name-based lookup below behaves the same
        // way.
        if (m_unitScriptList.ContainsKey(unitIndex) == false)
        {
            Debug.Log(string.Format("ScriptManager Get unitScript is failed, [key={0}]", unitIndex));
            return null;
        }

        return m_unitScriptList[unitIndex];
    }

    public UnitScript GetUnitScriptByUnitIndexName(string unitIndexName)
    {
        if (m_unitScriptListByIndexName.ContainsKey(unitIndexName) == false)
        {
            Debug.Log(string.Format("ScriptManager Get unitScript is failed, [key={0}]", unitIndexName));
            return null;
        }

        return m_unitScriptListByIndexName[unitIndexName];
    }

    public Dictionary<int, UnitScript> GetUnitScriptList()
    {
        return m_unitScriptList;
    }

    /// <summary>
    /// Both the None category and a category with no loaded units give null.
    /// </summary>
    public List<UnitScript> GetUnitScriptListByCategory(UnitCategory1 category)
    {
        if (category == UnitCategory1.None)
        {
            return null;
        }

        if (m_unitScriptListByCategory.ContainsKey(category) == false)
        {
            return null;
        }

        return m_unitScriptListByCategory[category];
    }

    public SortedDictionary<string, UnitScript> GetUnitScriptListByUnitIndexName()
    {
        return m_unitScriptListByIndexName;
    }
    #endregion
    // 유닛.

    // 스킬.
    #region 
    public SkillScript GetSkillScript(int key)
    {
        // Key 0 gives null without a log entry, unlike an unknown nonzero key.
        if (key == 0)
        {
            return null;
        }

        if (m_skillScriptList.ContainsKey(key) == false)
        {
            Debug.Log(string.Format("ScriptManager GetSkillScript is failed, [key={0}]", key));
            return null;
        }

        return m_skillScriptList[key];
    }

    public SkillScript GetSkillScriptBySkillIndexName(string key)
    {
        if (m_skillScriptListByIndexName.ContainsKey(key) == false)
        {
            Debug.Log(string.Format("ScriptManager GetSkillScript is failed, [key={0}]", key));
            return null;
        }

        return m_skillScriptListByIndexName[key];
    }

    public Dictionary<int, SkillScript> GetSkillScriptList()
    {
        return m_skillScriptList;
    }

    public SortedDictionary<string, SkillScript> GetSkillScriptListBySkillIndexName()
    {
        return m_skillScriptListByIndexName;
    }
    #endregion
    // 스킬.

    // 유닛 경험치 정보.
    #region 
    public UnitLevelData GetLevelData(int unitIndex, int grade)
    {
        if (m_levelDataList.ContainsKey(unitIndex) == false)
        {
            return null;
        }

        // grade is 1-based: with 5 entries, grade 5 reads index 4 and grade 6 returns null.
        if (m_levelDataList[unitIndex].Length < grade)
        {
            return null;
        }

        return m_levelDataList[unitIndex][grade-1];
    }
    #endregion 
    // 유닛 경험치 정보.

    // 유닛 레벨 경험치 정보(레벨에 매칭되는).
    #region 
    public LevelExpTable GetLevelExpTable(int key)
    {
        if (m_levelExpTable.ContainsKey(key) == false)
        {
            return null;
        }

        return m_levelExpTable[key];
    }
    #endregion
    // 유닛 레벨 경험치 정보(레벨에 매칭되는).

    // 아이템.
    #region 
    public ItemScript GetItemScript(int key)
    {
        // Unlike the unit and skill getters, a missing item is not logged.
        if (m_itemScriptList.ContainsKey(key) == false)
        {
            return null;
        }

        return m_itemScriptList[key];
    }

    public ItemScript GetItemScriptByIndexName(string key)
    {
        if (m_itemScriptListByIndexName.ContainsKey(key) == false)
        {
            return null;
        }

        return m_itemScriptListByIndexName[key];
    }

    public Dictionary<int, ItemScript> GetItemScriptList()
    {
        return m_itemScriptList;
    }

    public List<ItemScript> GetItemListByGrade(ItemDropType dropType)
    {
        // No ContainsKey guard: a drop type with no loaded items throws KeyNotFoundException.
        return m_itemScriptListByGrade[dropType];
    }

    public List<ItemScript> GetItemListByType(ItemType itemType)
    {
        // Likewise throws KeyNotFoundException for an item type with no entries.
        return m_itemScriptListByType[itemType];
    }
    #endregion
    // 아이템.

    // 스테이지.
    #region 
    public StageScript GetStageScript(int key)
    {
        if (m_stageScriptList.ContainsKey(key) == false)
        {
            return null;
        }

        return m_stageScriptList[key];
    }

    public Dictionary<int, StageScript> GetStageScriptList()
    {
        return m_stageScriptList;
    }

    public List<StageScript> GetStageListByType(StageType stageType)
    {
        // Throws KeyNotFoundException for a stage type with no entries.
        return m_stageScriptListByType[stageType];
    }

    public StageScript GetStageScriptByIndexName(string key)
    {
        if (m_stageScriptListByIndexName.ContainsKey(key) == false)
        {
            return null;
        }

        return m_stageScriptListByIndexName[key];
    }
    #endregion
    // 스테이지.

    // 퀘스트.
    #region 
    public QuestScript GetQuestScript(int key)
    {
        if (m_questScriptList.ContainsKey(key) == false)
        {
            return null;
        }

        return m_questScriptList[key];
    }

    public Dictionary<int, QuestScript> GetQuestScriptList()
    {
        return m_questScriptList;
    }

    public List<QuestScript> GetQuestScriptListByType(QuestType questType)
    {
        // Throws KeyNotFoundException for a quest type with no entries.
        return m_questScriptListByType[questType];
    }

    public QuestScript GetQuestScriptByIndexName(string key)
    {
        if (m_questScriptListByIndexName.ContainsKey(key) == false)
        {
            return null;
        }

        return m_questScriptListByIndexName[key];
    }
    #endregion
    // 퀘스트.

    // 상점.
    #region 
    public ShopScript GetShopScript(int key)
    {
        if (m_shopScriptList.ContainsKey(key) == false)
        {
            Debug.Log(string.Format("ScriptManager GetShopInfo is failed, [key={0}]", key));
            return null;
        }

        return m_shopScriptList[key];
    }

    public Dictionary<int, ShopScript> GetShopScriptList()
    {
        return m_shopScriptList;
    }

    /// <summary>
    /// Overload by category; it returns null without logging when the category has no shop entries.
    /// </summary>
    public List<ShopScript> GetShopScript(ShopCategory key)
    {
        if (m_shopScriptListByCategory.ContainsKey(key) == false)
        {
            return null;
        }

        return m_shopScriptListByCategory[key];
    }
    #endregion
    // 상점.

    // 강화.
    #region 
    public EnhanceSkillScript GetEnhanceSkillScript(EnhanceStatusIndex key)
    {
        if (m_enhanceSkillScriptList.ContainsKey(key) == false)
        {
            Debug.Log(string.Format("ScriptManager GetEnhanceSkillScript is failed, [key={0}]", key));
            return null;
        }

        return m_enhanceSkillScriptList[key];
    }
    #endregion
    // 강화.

    // 텍스트 테이블.
    #region 
    public string GetText(string key, bool explainText = false)
    {
        // "None" is answered literally without a lookup, and an unknown key gives null. Otherwise
        // the current language's column is returned, falling back to Korean when that column is
        // empty; for example, with English selected and _english "", _korea is returned.
        if (key == "None")
        {
            return "None";
        }

        if (m_textInfoList.ContainsKey(key) == false)
        {
            return null;
        }

        string retStr = string.Empty;

        switch (this.languageIndex)
        {
            case LanguageIndex.Korean:
                retStr = m_textInfoList[key]._korea;
                break;

            case LanguageIndex.English:
                if (m_textInfoList[key]._english != string.Empty)
                {
                    retStr = m_textInfoList[key]._english;
                }
                else
                {
                    retStr = m_textInfoList[key]._korea;
                }
                break;

            case LanguageIndex.Japanese:
                if (m_textInfoList[key]._japanese != string.Empty)
                {
                    retStr = m_textInfoList[key]._japanese;
                }
                else
                {
                    retStr = m_textInfoList[key]._korea;
                }
                break;

            case LanguageIndex.Chinese_ch:
                if (m_textInfoList[key]._chinese_ch != string.Empty)
                {
                    retStr = m_textInfoList[key]._chinese_ch;
                }
                else
                {
                    retStr = m_textInfoList[key]._korea;
                }
                break;

            case LanguageIndex.Chinese_th:
                if (m_textInfoList[key]._chinese_th != string.Empty)
                {
                    retStr = m_textInfoList[key]._chinese_th;
                }
                else
                {
                    retStr = m_textInfoList[key]._korea;
                }
                break;

            default:
                // Covers LanguageIndex.None and any other value not listed above.
                retStr = m_textInfoList[key]._korea;
                break;
        }

        return retStr;
    }
    #endregion
    // 텍스트 테이블.

    // 스킬 이벤트 정보.
    #region 
    public BasicSkillEvent GetSkillEventScript(string key)
    {
        // The XML is parsed again on every call, so each caller gets a fresh BasicSkillEvent and
        // the parse cost repeats.
        if (m_skillEventScriptList.ContainsKey(key) == false)
        {
            Debug.Log(string.Format("{0} Not Found SkillEvent!", key));
            return null;
        }

        // xml 파일 읽어와서 파싱.
        // 파싱된 데이터 반환.

        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.LoadXml(m_skillEventScriptList[key].text);

        XmlNode root = xmlDoc.SelectSingleNode("ROOT");
        XmlNode ElemID = root.ChildNodes[0];  // ElemID > Q03


        BasicSkillEvent script = null;
        // The first ROOT child's element name is passed to Util.CreateInstanceToString to create
        // the event object; if script is still null afterwards, the name is logged and null is
        // returned.
        Util.CreateInstanceToString(ref script, ElemID.Name);

        if (script != null)
        {
            // The element itself is handed to Init.
            script.Init(ElemID);
        }
        else
        {
            Debug.Log(string.Format("{0} Not Found SkillEvent!", ElemID.Name));
        }

        return script;
    }
    #endregion
    // 스킬 이벤트 정보.

    // 조합 정보.
    #region 
    public CombinationScript GetCombinationScript(string key)
    {
        if (m_combinationScriptList.ContainsKey(key) == false)
        {
            Debug.Log(string.Format("{0} Not Found CombinationScript!", key));
            return null;
        }

        return m_combinationScriptList[key];
    }
    #endregion
    // 조합 정보.

    // 업적
    #region
    public AchiveScript GetAchiveScript(AchiveIndex index)
    {
        if (m_achiveScript.ContainsKey(index) == false)
        {
            return null;
        }

        return m_achiveScript[index];
    }

    public Dictionary<AchiveIndex, AchiveScript> GetAchiveScriptList()
    {
        return m_achiveScript;
    }
    #endregion 
    // 업적
    
    // QuestChat
    #region 
    public QuestChatScript GetQuestChatScript(string key)
    {
        // A missing key is logged and yields null.
        if (m_questChatList.ContainsKey(key) == false)
        {
            Debug.Log(string.Format("{0} Not Found GetQuestChatScript!", key));
            return null;
        }

        return m_questChatList[key];
    }
    #endregion
    // QuestChat

    // 언어 인덱스.
    #region 
    public LanguageIndex languageIndex
    {
        // Read by GetText and written in Awake and SaveLanguageData.
        get;
        set;
    }
    #endregion
    // 언어 인덱스.
}
