using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The battle's turn order: the faster turn speed first, among equals the unit that came first.
/// In each turn every unit acts once, in this order; its label lists the order.
/// </summary>
public class TurnListManager : MonoBehaviour
{
	public UILabel m_turnListLabel;

	private List<Unit> m_turnList = new List<Unit>();

	public void AddUnit(Unit unit)
	{
		float turnSpeed = unit.unitStatus.GetStatusValue(StatusIndex.TurnSpeed);
		int index = 0;
		while(index < m_turnList.Count && m_turnList[index].unitStatus.GetStatusValue(StatusIndex.TurnSpeed) >= turnSpeed)
			index++;
		m_turnList.Insert(index, unit);
		Refresh();
	}

	public void RemoveUnit(Unit unit)
	{
		m_turnList.Remove(unit);
		Refresh();
	}

	// 이번 턴에 아직 움직이지 않은 첫 유닛. 없으면 null.
	public Unit GetNextUnit()
	{
		foreach(Unit unit in m_turnList)
		{
			if(unit.IsCurrState(UnitState.IDLE))
				return unit;
		}
		return null;
	}

	// 새 턴: 모두 다시 움직인다.
	public void NewTurn()
	{
		foreach(Unit unit in m_turnList)
			unit.SetState(UnitState.IDLE);
	}

	private void Refresh()
	{
		List<string> nameList = new List<string>();
		foreach(Unit unit in m_turnList)
			nameList.Add(unit.name);
		m_turnListLabel.text = string.Join(" > ", nameList);
	}
}
