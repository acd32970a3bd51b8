using UnityEngine;
using System.Xml;

/// <summary>
/// The player's saved state: every data part hangs from here. The parts are set up once, when the
/// town first starts after the login menus, so that they read what a cloud load or an account change
/// made there left in the store; the timers come last, and only then IsSyncSaveData is true.
/// </summary>
public class UserInfo : MonoBehaviour
{
    static UserInfo instance;
    public static UserInfo Instance
    {
        get { return instance; }
    }

    PlayerData m_playerData = new PlayerData();
    TeamData m_teamData = new TeamData();
    InvenData m_invenData = new InvenData();
    EnhanceRuneData m_enhanceRuneData = new EnhanceRuneData();
    QuestData m_questData = new QuestData();
    StageData m_stageData = new StageData();
    ShopData m_shopData = new ShopData();
    DungeonData m_dungeonData = new DungeonData();
    OptionData m_optionData = new OptionData();
    ArbeitData m_arbeitData = new ArbeitData();
    AchivementData m_achivementData = new AchivementData();

    // 저장 데이터를 모두 읽어 들였는가.
    bool m_syncSaveData = false;

    public void Awake()
    {
        if (instance)
            return;

        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public PlayerData playerData { get { return m_playerData; } }
    public TeamData teamData { get { return m_teamData; } }
    public InvenData invenData { get { return m_invenData; } }
    public EnhanceRuneData enhanceRuneData { get { return m_enhanceRuneData; } }
    public QuestData questData { get { return m_questData; } }
    public StageData stageData { get { return m_stageData; } }
    public ShopData shopData { get { return m_shopData; } }
    public DungeonData dungeonData { get { return m_dungeonData; } }
    public OptionData optionData { get { return m_optionData; } }
    public ArbeitData arbeitData { get { return m_arbeitData; } }
    public AchivementData achivementData { get { return m_achivementData; } }

    /// <summary>
    /// Sets up every part from the store, in the order their reads need; it runs once a start, and
    /// again after a cloud load.
    /// </summary>
    public void FirstSettingAfterPlay()
    {
        // 다른 파트가 플레이어 기록을 읽는다.
        m_playerData.FirstSettingAfterPlay();
        // 행동력 최대치는 플레이어 기록에 있다.
        m_invenData.FirstSettingAfterPlay();
        m_enhanceRuneData.FirstSettingAfterPlay();
        // 팀은 튜토리얼 퀘스트 완료를 본다.
        m_questData.FirstSettingAfterPlay();
        m_teamData.FirstSettingAfterPlay();
        // 예전 강화를 룬으로 바꾸는 일은 한 번만 한다. 룬 보관함이 먼저 준비되어 있어야 한다.
        m_teamData.CheckTransEnhanceSystem();
        m_teamData.CheckTransTurnSpeedEnhanceSystem();
        m_teamData.CheckTransTurnSpeedEnhance2System();
        m_stageData.FirstSettingAfterPlay();
        m_shopData.FirstSettingAfterPlay();
        m_dungeonData.FirstSettingAfterPlay();
        m_arbeitData.FirstSettingAfterPlay();
        // 획득 아이템 기록은 보관함을 읽는다.
        m_achivementData.FirstSettingAfterPlay();
        m_optionData.FirstSettingAfterPlay();
        // 타이머는 모든 파트를 읽으니 마지막이다.
        TimerManager.Instance.FirstSettingAfterPlay();

        m_syncSaveData = true;
    }

    public bool IsSyncSaveData()
    {
        return m_syncSaveData;
    }

    // 연결된 계정. 없으면 null.
    public string GetLinkAccount()
    {
        return (string)Util.LoadBinaryFormat("LinkAccount");
    }

    public void SetLinkAccount(string account)
    {
        Util.SaveBinaryFormat("LinkAccount", account);
    }

    // 백그라운드로 갈 때와 끝날 때, 연결된 계정이면 클라우드에 저장한다.
    void OnApplicationPause(bool pause)
    {
        if (pause)
            OnApplicationQuit();
    }

    void OnApplicationQuit()
    {
        if (GetLinkAccount() != null && IsSyncSaveData())
            GoogleSaveData();
    }

    /// <summary>
    /// Gathers every part's element into one XML document and writes it to the cloud slot.
    /// </summary>
    public void GoogleSaveData()
    {
        XmlDocument doc = new XmlDocument();
        XmlNode rootNode = doc.AppendChild(doc.CreateElement("SaveData"));

        m_playerData.GoogleSaveData(ref doc, ref rootNode);
        m_invenData.GoogleSaveData(ref doc, ref rootNode);
        m_enhanceRuneData.GoogleSaveData(ref doc, ref rootNode);
        m_questData.GoogleSaveData(ref doc, ref rootNode);
        m_teamData.GoogleSaveData(ref doc, ref rootNode);
        m_stageData.GoogleSaveData(ref doc, ref rootNode);
        m_shopData.GoogleSaveData(ref doc, ref rootNode);
        m_dungeonData.GoogleSaveData(ref doc, ref rootNode);
        m_arbeitData.GoogleSaveData(ref doc, ref rootNode);
        m_achivementData.GoogleSaveData(ref doc, ref rootNode);
        m_optionData.GoogleSaveData(ref doc, ref rootNode);
        TimerManager.Instance.GoogleSaveData(ref doc, ref rootNode);

        AndroidManager.Instance.SaveGame("FirstTactics", doc.OuterXml);
    }

    /// <summary>
    /// Hands each part its element of a cloud save; the parts replace what the store holds, and the
    /// set-up that follows reads it.
    /// </summary>
    public void GoogleLoadData(XmlNode rootNode)
    {
        m_syncSaveData = false;

        // 팀을 되살리면 스테미너 타이머가 다시 붙으니, 이전 타이머를 먼저 치운다.
        TimerManager.Instance.ResetStaminaTimer();
        TimerManager.Instance.GoogleLoadData(rootNode);

        // 팀은 플레이어 기록을 읽는다.
        m_playerData.GoogleLoadData(rootNode);
        m_invenData.GoogleLoadData(rootNode);
        m_enhanceRuneData.GoogleLoadData(rootNode);
        m_questData.GoogleLoadData(rootNode);
        m_teamData.GoogleLoadData(rootNode);
        m_stageData.GoogleLoadData(rootNode);
        m_shopData.GoogleLoadData(rootNode);
        m_dungeonData.GoogleLoadData(rootNode);
        m_arbeitData.GoogleLoadData(rootNode);
        m_achivementData.GoogleLoadData(rootNode);
        m_optionData.GoogleLoadData(rootNode);
    }
}
