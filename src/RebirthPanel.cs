/// <summary>
/// The rebirth screen of a teammate: its grade and max grade. Rebirth (TeamData.DoRebirth) is open
/// once the unit has evolved to its max grade, while a grade above it is left; it raises the max
/// grade and starts the unit again at level 1. Exit hands back to the team screen.
/// </summary>
public class RebirthPanel : GuiPanel
{
    public CustomLabel m_nameLabel;
    public CustomLabel m_gradeLabel;
    public CustomButton m_rebirthButton;

    DelegateRebirthExit m_exit;
    int m_unitIndex;

    public void OpenPanel(DelegateRebirthExit exit, int unitIndex, int grade)
    {
        ShowPanel();

        m_exit = exit;
        m_unitIndex = unitIndex;
        Refresh();
    }

    void Refresh()
    {
        UnitSaveData saveData = UserInfo.Instance.teamData.GetTeamMateByUnitIndex(m_unitIndex);
        UnitScript unitScript = ScriptManager.Instance.GetUnitScript(m_unitIndex);

        m_nameLabel.SetText(unitScript._unitName);
        m_gradeLabel.SetText(string.Format("{0} / {1} Lv.{2}", saveData.grade, saveData.maxGrade, saveData.level));
        m_rebirthButton.SetEnable(saveData.grade == saveData.maxGrade && saveData.maxGrade < unitScript._gradeScript.Length);
    }

    public void Rebirth()
    {
        UserInfo.Instance.teamData.DoRebirth(m_unitIndex);
        Refresh();
    }

    public void Exit()
    {
        m_exit();
    }
}
