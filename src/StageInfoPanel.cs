/// <summary>
/// Shows one stage: its name and the action points it takes.
/// </summary>
public class StageInfoPanel : GuiPanel
{
	public CustomLabel m_nameLabel;
	public CustomLabel m_actionPointLabel;

	public void OpenPanel(StageScript stageScript)
	{
		ShowPanel();

		m_nameLabel.SetText(stageScript._stageName);
		m_actionPointLabel.SetTextIndexArgument("UseActionPoint", stageScript._useActionPoint);
	}
}
