/// <summary>
/// Holds once the battle's total turn reaches Param1.
/// </summary>
public class TurnOverEndCondition : GameEndCondition
{
	private int m_turn;

	public override void Init(object[] paramList)
	{
		base.Init(paramList);
		m_turn = int.Parse((string)paramList[0]);
	}

	public override bool IsSatisfyCondition()
	{
		return BattleScene.Instance.totalTurn >= m_turn;
	}

	public override string GetExplain()
	{
		return string.Format(ScriptManager.Instance.GetText("TurnOverCondition"), m_turn);
	}
}
