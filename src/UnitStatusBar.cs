using UnityEngine;

/// <summary>
/// The bar over a unit in battle: its health, "current / max".
/// </summary>
public class UnitStatusBar : MonoBehaviour
{
	public Unit m_unit;
	public UILabel m_hpLabel;

	public void Refresh()
	{
		m_hpLabel.text = string.Format("{0} / {1}", m_unit.currHp, m_unit.maxHp);
	}
}
