using UnityEngine;

/// <summary>
/// Team screen controller that opens sub-panels for the selected unit and locks the team list while
/// they are open.
/// </summary>
public class TeammatePanel : GuiPanel 
{
    private static TeammatePanel instance = null;                   // 싱글톤 변수
    public static TeammatePanel Instance
    {
        get{ return instance; }
    }

    private int m_selectUnitIndex;

    public TeamListPanel m_teamListPanel;
    public CustomButton[] m_teammateButtons;                       // 팀원만 쓰는 버튼: 각성, 승급, 룬, 기술, 강화
    public CustomButton m_combinationButton;

    // 패널 관리
    public StrengthenPanel m_strengthenPanel;
    public CombinationPanel m_combinationPanel;

    private DelegateIsPlayer m_isPlayer;
    private DelegateEnhanceExit m_enhaceExit;
    private DelegateEvolutionExit m_evolutionExit;
    private DelegateRebirthExit m_rebirthExit;
    private DelegateSkillExit m_skillExit;

    public override void Awake()
    {
        base.Awake();
        
        // Only the first instance becomes the singleton and gets its delegates; later instances
        // keep null delegates.
        if (instance != null)
            return;

        instance = this;

        m_isPlayer = IsPlayer;
        m_enhaceExit = EnhanceExit;
        m_evolutionExit = EvolutionExit;
        m_rebirthExit = RebirthExit;
        m_skillExit = SkillExit;
    }

    public void OpenPanel()
    {
        ShowPanel();

        // The info panel is opened with IsPlayer, which always returns false here, so this screen
        // always shows stamina and never experience.
        TownScene.Instance.m_infoPanel.OpenPanel(m_isPlayer);
        m_teamListPanel.OpenPanel();

        // 뒤로 가기 키에는 팀 화면이 한 패널이다: 목록과 정보 패널 위에 둔다.
        FFMonoBehaviourManager.Instance.OpenGuiPanel(this);
    }

    public override void ClosePanel()
    {
        base.ClosePanel();

        TownScene.Instance.m_infoPanel.ClosePanel();
        m_teamListPanel.ClosePanel();
    }

    // 팀원 선택. 0 은 고른 유닛이 없어 버튼을 누를 수 없다는 뜻이다.
    public void TeamSelect(int unitIndex)
    {
        // Sub-panels read this index; the list picks its first unit when it opens.
        m_selectUnitIndex = unitIndex;

        // 팀에 들지 않은 유닛은 합성만 한다.
        bool isTeamMate = UserInfo.Instance.teamData.GetTeamMateByUnitIndex(unitIndex) != null;
        foreach (CustomButton button in m_teammateButtons)
            button.SetEnable(isTeamMate);
        m_combinationButton.SetEnable(unitIndex != 0);

        if (unitIndex != 0)
            TownScene.Instance.m_infoPanel.SetCharacter( unitIndex );
    }

    // 팀원 편성 패널 종료
    public void TeamExit()
    {
        ClosePanel();
    }

    // 각성 패널 진입
    public void RebirthEnter()
    {
        // The button is offered only for a teammate, whose save data gives the grade.
        TownScene.Instance.m_rebirthPanel.OpenPanel(m_rebirthExit, m_selectUnitIndex, UserInfo.Instance.teamData.GetTeamMateByUnitIndex(m_selectUnitIndex).grade);

        // Each Enter locks the list and each Exit calls Refresh instead of unlocking here.
        m_teamListPanel.LockPanel();
    }

    // 각성 패널 탈출
    public void RebirthExit()
    {
        TownScene.Instance.m_rebirthPanel.ClosePanel();
        m_teamListPanel.Refresh();
    }

    // 승급 패널 진입
    public void EvolutionEnter()
    {
        TownScene.Instance.m_evolutionPanel.OpenPanel(m_evolutionExit, m_selectUnitIndex, UserInfo.Instance.teamData.GetTeamMateByUnitIndex(m_selectUnitIndex).grade);

        m_teamListPanel.LockPanel();
    }

    // 승급 패널 탈출
    public void EvolutionExit()
    {
        TownScene.Instance.m_evolutionPanel.ClosePanel();
        m_teamListPanel.Refresh();
    }

    // 합성 패널 진입
    public void CombinationEnter()
    {
        m_combinationPanel.OpenPanel(m_selectUnitIndex);
        m_teamListPanel.LockPanel();
    }

    // 합성 패널 탈출
    public void CombinationExit()
    {
        m_combinationPanel.ClosePanel();
        m_teamListPanel.Refresh();
        TeamSelect(m_selectUnitIndex);
    }

    // 강화 패널 진입
    public void StrengthenEnter()
    {
        m_strengthenPanel.OpenPanel(m_selectUnitIndex);
        m_teamListPanel.LockPanel();
    }

    // 강화 패널 탈출
    public void StrengthenExit()
    {
        m_strengthenPanel.ClosePanel();
        m_teamListPanel.Refresh();
    }

    // 특성 패널 진입
    public void EnhanceEnter()
    {
        TownScene.Instance.m_enhancePanel.OpenPanel(m_enhaceExit, m_selectUnitIndex);
        m_teamListPanel.LockPanel();
    }

    // 특성 패널 탈출
    public void EnhanceExit()
    {
        TownScene.Instance.m_enhancePanel.ClosePanel();
        m_teamListPanel.Refresh();
    }

    // 기술 패널 진입
    public void SkillEnter()
    {
        TownScene.Instance.m_skillPanel.OpenPanel(m_skillExit, m_selectUnitIndex);
        m_teamListPanel.LockPanel();
    }

    // 기술 패널 탈출
    public void SkillExit()
    {
        TownScene.Instance.m_skillPanel.ClosePanel();
        m_teamListPanel.Refresh();
    }

    /// <summary>
    /// This screen always treats the shown unit as a teammate, never as the player.
    /// </summary>
    private bool IsPlayer()
    {
        return false;
    }

    public EnhanceSkillList GetEnhanceData()
    {
        // Returns the selected unit's enhance data and throws if that unit has no save data.
        return UserInfo.Instance.teamData.GetTeamMateByUnitIndex(m_selectUnitIndex).enhanceSkillList;
    }
}
