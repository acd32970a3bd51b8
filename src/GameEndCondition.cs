/// <summary>
/// A victory or lose condition of the battle, set by the stage script (AddEndCondition) with up to
/// three raw parameters. The battle hands it every event message and ends when one holds. This
/// base, for type None, never holds.
/// </summary>
public class GameEndCondition
{
	protected object[] m_paramList;

	public virtual void Init(object[] paramList)
	{
		m_paramList = paramList;
	}

	public virtual void OccurEventActionMessage(ActionEventMessage msg, params object[] paramList)
	{
	}

	public virtual bool IsSatisfyCondition()
	{
		return false;
	}

	// 조건 창에 보일 글
	public virtual string GetExplain()
	{
		return string.Empty;
	}
}
