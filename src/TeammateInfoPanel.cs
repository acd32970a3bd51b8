/*
 * Shows one unit's name, level, type icon, card and battle stats, plus either experience for the
 * player's own unit or stamina for a teammate. OpenPanel has to run first. It stores the
 * DelegateIsPlayer that later calls rely on and resets the panel to an empty state with
 * m_unitIndex 0. SetCharacter then fills the fields from the unit's save data, or from its unit
 * script when there is none. While a teammate is shown, the per-second update redraws stamina from
 * its StaminaTimer, and finishing the name input panel redraws the shown unit.
 */
using UnityEngine;

public class TeammateInfoPanel : GuiPanel
{
    /// <summary>
    /// 0 means no unit is shown; UpdateOneSecond and the input-complete message both do nothing in
    /// that state.
    /// </summary>
    private int m_unitIndex;
    
    public CustomButton m_editButton;
    public CustomLabel m_nameLabel;
    public CustomLabel m_editLabel;
    public CustomLabel m_levelLabel;
    public UISprite m_typeSprite;
    public CardInfo m_cardInfo;
    public UIPanel m_staminaPanel;
    public UISlider m_staminaSlider;
    public CustomLabel m_staminaValueLabel;        // Max스테미너에 대한 현재 스테미너 값
    public CustomLabel m_staminaCalcuLabel;        // Max스테미너가 되기까지 남은 시간 초.
    public UIPanel m_expPanel;
    public UISlider m_expSlider;
    public CustomLabel m_expValueLabel;
    public MainStatusInfoPanel m_mainStatusInfo;

    /// <summary>
    /// Supplied by whoever opens the panel and called on every draw to choose player mode or
    /// teammate mode.
    /// </summary>
    private DelegateIsPlayer m_isPlayer;

    public void OpenPanel(DelegateIsPlayer isPlayer)
    {
        ShowPanel();

        m_isPlayer = isPlayer;

        // Only the player's own info offers the name edit label and button.
        if( m_isPlayer() == true )
        {
            m_editLabel.SetActive(true);
            m_editButton.SetActive(true);
        }
        else
        {
            m_editLabel.SetActive(false);
            m_editButton.SetActive(false);
        }

        // Runs after the delegate is stored, clearing any previous unit so the per-second refresh
        // stays idle until SetCharacter picks a unit.
        Reset();
    }

    public override void ClosePanel()
    {
        base.ClosePanel();
        Reset();
    }

    public override void UpdateOneSecond()
    {
        // Skipping while no unit is shown keeps RefreshStamina from looking up unit 0.
        if( m_unitIndex == 0 )
            return;

        RefreshStamina();
    }

    // 스테미너정보는 상대방의 캐릭터 정보를 볼 때에만 필요한 정보이다.
    private void RefreshStamina()
    {
        // In player mode the stamina panel is hidden and experience is shown instead, so there is
        // nothing to redraw.
        if (m_isPlayer() == true)
            return;

        UnitSaveData teamMateSaveData = UserInfo.Instance.teamData.GetTeamMateByUnitIndex( m_unitIndex );
        
        if( teamMateSaveData == null )
        {
            // A unit without save data shows an empty bar and blank labels.
            m_staminaSlider.value = 0f;
            m_staminaValueLabel.SetText(string.Empty);
            m_staminaCalcuLabel.SetText(string.Empty);
        }
        else
        {
            m_staminaValueLabel.SetText(string.Format("{0} / {1}", teamMateSaveData.currStamina, teamMateSaveData.maxStamina));
            
            // The slider takes a 0–1 fraction: 45 of 60 stamina gives 0.75.
            float percent = (float)teamMateSaveData.currStamina / (float)teamMateSaveData.maxStamina;

            m_staminaSlider.value = percent;

            StaminaTimer timer = TimerManager.Instance.GetStaminaTimer(m_unitIndex);

            if (timer != null)
            {
                // Shows the seconds left until full stamina, taken from the unit's timer; with no
                // timer, the label keeps its previous text.
                m_staminaCalcuLabel.SetTextScriptArgument(TimerManager.Instance.GetStaminaTimer(m_unitIndex).GetMaxTime().totalSeconds);
            }
        }
    }

    public void Reset()
    {
        // Back to "no unit" before the widgets are hidden, so UpdateOneSecond stops refreshing.
        m_unitIndex = 0;
        
        m_cardInfo.Reset();

        m_nameLabel.gameObject.SetActive(false);
        m_levelLabel.gameObject.SetActive(false);
        m_typeSprite.gameObject.SetActive(false);
        
        m_expSlider.value = 0f;
        m_staminaSlider.value = 0f;

        m_staminaPanel.gameObject.SetActive(false);
        m_expPanel.gameObject.SetActive(false);
        
        m_mainStatusInfo.gameObject.SetActive(false);
    }

    public void SetCharacter(int unitIndex)
    {
        m_unitIndex = unitIndex;

        // Defaults used only if neither branch below sets a value.
        int level = 1;
        int maxLevel = 1;
        int grade = 1;
        int maxGrade = 1;

        UnitScript unitScript = ScriptManager.Instance.GetUnitScript(unitIndex);

        // 팀원들의 정보는 UnitSaveData에 있으니까 체크한다
        UnitSaveData teamMateSaveData = UserInfo.Instance.teamData.GetTeamMateByUnitIndex( unitIndex );
        
        // 세이브 데이터가 있으면 세이브 데이터의 내용을 보여주고 
        if( teamMateSaveData != null )
        {
            level = teamMateSaveData.level;
            grade = teamMateSaveData.grade;
            maxGrade = teamMateSaveData.maxGrade;
            maxLevel = Util.GetMaxLevel( teamMateSaveData );
        }
        // 세이브 데이터가 없으면 기본적인 데이터 정보를 로드해서 초기화한다.
        else
        {
            grade = unitScript._startGrade;
            maxGrade = unitScript._maxGrade;
            level = unitScript._startLevel;
            // Without save data, the level cap comes from the starting grade: grade 3 gives 3 × 10
            // + 10 = 40.
            maxLevel = unitScript._startGrade * 10 + 10;
        }

        m_cardInfo.ShowPanel( true );

        m_nameLabel.gameObject.SetActive(true);
        m_levelLabel.gameObject.SetActive(true);
        m_typeSprite.gameObject.SetActive(true);
        
        // These stamina widgets are switched on for both modes; the panel toggles below decide
        // which group is actually visible.
        m_staminaSlider.gameObject.SetActive(true);
        m_staminaValueLabel.gameObject.SetActive(true);
        m_staminaCalcuLabel.gameObject.SetActive(true);

        m_levelLabel.SetText(string.Format("{0} (Max : {1})", level, maxLevel));

        m_typeSprite.spriteName = Util.GetTypeSpriteName(unitScript._unitType);

        m_cardInfo.SetCardInfo(unitIndex, maxGrade, grade);

        m_mainStatusInfo.gameObject.SetActive(true);
        m_mainStatusInfo.SetBattleStat(unitIndex);

        m_nameLabel.SetText(unitScript._unitName);

        if( m_isPlayer() == true )
        {
            // 유저 정보 패널일 경우엔 경험치에 대한 값을 보여줘야 한다.
            m_staminaPanel.gameObject.SetActive(false);
            m_expPanel.gameObject.SetActive(true);


            // The experience requirement is taken from the table row for the player unit's level,
            // read from GetPlayerUnitSaveData.
            LevelExpTable expTable = ScriptManager.Instance.GetLevelExpTable(UserInfo.Instance.teamData.GetPlayerUnitSaveData().level);

            // Relies on teamMateSaveData being non-null in player mode; 150 exp of 600 needed
            // gives 0.25.
            float percent = (float)teamMateSaveData.exp / (float)expTable._playerExp;

            m_expSlider.value = percent;

            m_expValueLabel.SetTextArgument("{0} / {1}", teamMateSaveData.exp, expTable._playerExp);
        }
        else
        {
            // 팀원 정보 패널일 경우엔 스테미너에 대한 정보를 보여줘야 한다.
            m_staminaPanel.gameObject.SetActive(true);
            m_expPanel.gameObject.SetActive(false);

            // Draws stamina immediately instead of waiting for the next one-second tick.
            RefreshStamina();
        }
    }

    public void EditName()
    {
        // Only opens the input panel; the panel's completion comes back through
        // OccurEventActionMessage as CompleteInputPanel.
        TownScene.Instance.m_inputPanel.OpenPanel();
    }

    public override void OccurEventActionMessage(ActionEventMessage msg, params object[] paramList)
    {
        switch( msg )
        {
            case ActionEventMessage.CompleteInputPanel :
                // With no unit shown this panel did not ask for the name and has nothing to redraw.
                if( m_unitIndex == 0 )
                    break;

                // Closes the input panel, then SetCharacter redraws every field of the same unit.
                TownScene.Instance.m_inputPanel.ClosePanel();

                SetCharacter( m_unitIndex );
            break;
        }
    }
}
