using UnityEngine;

/// <summary>
/// The battle's end-condition panel: opened with true it lists the victory and lose conditions
/// (the stage script's AddEndCondition waits until it is closed); opened with false it shows the
/// result, and its OK goes back to the town.
/// </summary>
public class EndConditionPanel : Prefab2D
{
	public CustomLabel m_titleLabel;
	public GameObject m_conditionObject;
	public UILabel m_victoryLabel;
	public UILabel m_loseLabel;

	private bool m_result;

	public void OpenPanel(bool condition)
	{
		m_result = !condition;
		m_conditionObject.SetActive(condition);
		if(condition)
		{
			m_titleLabel.SetTextIndex("EndCondition");
			m_victoryLabel.text = BattleScene.Instance.GetConditionExplain(true);
			m_loseLabel.text = BattleScene.Instance.GetConditionExplain(false);
		}
		else
		{
			m_titleLabel.SetTextIndex(BattleScene.Instance.IsVictory() ? "BattleVictory" : "BattleLose");
		}
		ShowPanel();
	}

	// 확인
	public void ClickOK()
	{
		ClosePanel();
		if(m_result)
			BattleScene.Instance.ReturnTown();
	}
}
