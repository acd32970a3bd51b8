/// <summary>
/// Tells that a unit joined the team, until its OK closes it.
/// </summary>
public class JoinPanel : Prefab2D
{
	public CustomLabel m_explain;

	public void OpenPanel(int unitIndex)
	{
		ShowPanel();

		m_explain.SetTextIndexArgument("JoinTeamMate", ScriptManager.Instance.GetUnitScript(unitIndex)._unitName);
	}
}
