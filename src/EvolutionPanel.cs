/// <summary>
/// The evolution screen of a teammate: its grade and max grade. Evolution (TeamData.DoEvolution)
/// raises the grade by one while it is below the max grade. Exit hands back to the team screen.
/// </summary>
public class EvolutionPanel : GuiPanel
{
    public CustomLabel m_nameLabel;
    public CustomLabel m_gradeLabel;
    public CustomButton m_evolutionButton;

    DelegateEvolutionExit m_exit;
    int m_unitIndex;

    public void OpenPanel(DelegateEvolutionExit exit, int unitIndex, int grade)
    {
        ShowPanel();

        m_exit = exit;
        m_unitIndex = unitIndex;
        Refresh();
    }

    void Refresh()
    {
        UnitSaveData saveData = UserInfo.Instance.teamData.GetTeamMateByUnitIndex(m_unitIndex);

        m_nameLabel.SetText(ScriptManager.Instance.GetUnitScript(m_unitIndex)._unitName);
        m_gradeLabel.SetText(string.Format("{0} / {1}", saveData.grade, saveData.maxGrade));
        m_evolutionButton.SetEnable(saveData.grade < saveData.maxGrade);
    }

    public void Evolution()
    {
        UserInfo.Instance.teamData.DoEvolution(m_unitIndex);
        Refresh();
    }

    public void Exit()
    {
        m_exit();
    }
}
