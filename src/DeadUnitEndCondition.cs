/// <summary>
/// Holds once a unit of the index named by Param1 dies.
/// </summary>
public class DeadUnitEndCondition : GameEndCondition
{
	private int m_unitIndex;
	private bool m_satisfy;

	public override void Init(object[] paramList)
	{
		base.Init(paramList);
		m_unitIndex = Util.ChangeFromUnitNameToUnitIndex((string)paramList[0]);
	}

	public override void OccurEventActionMessage(ActionEventMessage msg, params object[] paramList)
	{
		// DeadEnd: {id, team, unit index}
		if(msg == ActionEventMessage.DeadEnd && (int)paramList[2] == m_unitIndex)
			m_satisfy = true;
	}

	public override bool IsSatisfyCondition()
	{
		return m_satisfy;
	}

	public override string GetExplain()
	{
		return string.Format(ScriptManager.Instance.GetText("DeadUnitCondition"), ScriptManager.Instance.GetUnitScript(m_unitIndex)._unitName);
	}
}
