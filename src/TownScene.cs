using UnityEngine;

/// <summary>
/// The town. Its first start after the login menus sets up the saved state; the town's panels hang
/// from here.
/// </summary>
public class TownScene : MonoBehaviour
{
    static TownScene instance;
    public static TownScene Instance
    {
        get { return instance; }
    }

    public TeammatePanel m_teamManager;
    public TeammateInfoPanel m_infoPanel;
    public RebirthPanel m_rebirthPanel;
    public EvolutionPanel m_evolutionPanel;
    public EnhancePanel m_enhancePanel;
    public SkillPanel m_skillPanel;
    public SkillLearnPanel m_skillLearnPanel;
    public InputPanel m_inputPanel;
    public RewardPanel m_rewardPanel;
    public MasuPanel m_masuPanel;
    public GameObject m_newQuestMark;
    public JoinPanel m_joinPanel;
    public ReviewPanel m_reviewPanel;
    public StageInfoPanel m_stageInfoPanel;
    public InvenPanel m_invenPanel;

    public void Awake()
    {
        instance = this;

        // 저장 데이터는 마을에 처음 들어올 때 한 번 읽는다. 전투에서 돌아올 때는 이미 읽혀 있다.
        if (!UserInfo.Instance.IsSyncSaveData())
            UserInfo.Instance.FirstSettingAfterPlay();
    }

    // 전투로: 첫 스토리 스테이지부터 깬 스테이지는 다음 스테이지로 넘어가, 아직 깨지 않은 스테이지에 들어간다.
    public void EnterStage()
    {
        StageScript stage = ScriptManager.Instance.GetStageListByType(StageType.Story)[0];
        while (UserInfo.Instance.stageData.IsCompleteStage(stage._stageIndex) && stage._nextStageIndex != 0)
            stage = ScriptManager.Instance.GetStageScript(stage._nextStageIndex);

        // 행동력이 모자라면 들어가지 않는다.
        if (stage._useActionPoint > UserInfo.Instance.invenData.actionPoint)
        {
            PopupInfo.Instance.SetTextIndex("LackActionPoint");
            return;
        }

        LinkStageAction linkStage = new LinkStageAction();
        linkStage.SetStageIndex(stage._stageIndex);
        linkStage.StartAction();
    }

    // 내 정보: 정보 패널이 플레이어 유닛을 경험치와 이름 바꾸기로 보여준다. 뒤로 가기 키가 닫는다.
    public void OpenPlayerInfo()
    {
        m_infoPanel.OpenPanel(IsPlayer);
        m_infoPanel.SetCharacter(UserInfo.Instance.teamData.LoadPlayerUnitIndex());
    }

    bool IsPlayer()
    {
        return true;
    }

    // 아직 확인하지 않은 진행 중 퀘스트가 있으면 새 퀘스트 표시를 켠다.
    public void CheckNewQuest()
    {
        bool newQuest = false;
        foreach (QuestBase quest in QuestManager.Instance.excuteQuestList.Values)
        {
            if (!quest.confirm)
                newQuest = true;
        }

        if (m_newQuestMark)
            m_newQuestMark.SetActive(newQuest);
    }

    // 퀘스트는 마을에서 매 프레임 진행된다.
    public void Update()
    {
        QuestManager.Instance.UpdateFrame();
    }
}
