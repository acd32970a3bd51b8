using UnityEngine;

/// <summary>
/// One teammate of the team list: its name on its button.
/// </summary>
public class TeamList : MonoBehaviour
{
	public CustomButton m_button;

	public UnitScript unitScript { get; private set; }

	public void SetUnit(int unitIndex)
	{
		unitScript = ScriptManager.Instance.GetUnitScript(unitIndex);
		m_button.m_text.SetText(unitScript._unitName);
	}
}
