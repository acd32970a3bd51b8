using System.Collections.Generic;

/// <summary>
/// A unit's AI. Sleep waits until its side marches or it is hit; Patrol walks the way points and
/// Sight waits, both until a target comes within the unit's move points or they are hit, and then
/// turn Alert; Alert attacks the nearest target, and once its whole side is alert they all March,
/// which goes for a nexus first. None attacks the nearest target.
/// </summary>
public class UnitAI
{
	private Unit m_owner;
	private AiType m_aiType;
	private WayPointInfo m_wayPoint;	// 순찰 중 향하는 지점

	public UnitAI(Unit owner, AiType aiType)
	{
		m_owner = owner;
		m_aiType = aiType;
	}

	public bool IsAlertAI() { return m_aiType == AiType.Alert; }
	public bool IsMarchAI() { return m_aiType == AiType.March; }
	public bool IsSightAI() { return m_aiType == AiType.Sight; }
	public bool IsPatrolAI() { return m_aiType == AiType.Patrol; }
	public bool IsSleepAI() { return m_aiType == AiType.Sleep; }

	// 맞으면 깨어나 경계한다.
	public void Damaged()
	{
		if(IsSleepAI() || IsSightAI() || IsPatrolAI())
			m_aiType = AiType.Alert;
	}

	/// <summary>
	/// Plays the unit's turn at once: an attack, a patrol step or a wait, and the turn ends.
	/// </summary>
	public void StartTurn()
	{
		// 스킬 연출 중에는 (자동 전투를 켜도) 다시 공격하지 않는다.
		if(SkillManager.Instance.IsUseSkill())
			return;

		// 성단은 공격하지 않는다.
		Unit target = m_owner.IsNexus() ? null : FindTarget(IsMarchAI());
		int sight = (int)m_owner.unitStatus.GetStatusValue(StatusIndex.MovePoint);

		switch(m_aiType)
		{
		case AiType.Sleep:
			// 같은 편이 진격하면 깨어난다.
			if(ObjectManager.Instance.IsEnableSleepAI() == false)
				m_aiType = AiType.Alert;
			target = null;
			break;

		case AiType.Sight:
		case AiType.Patrol:
			if(target != null && target.GetCurrTile().GetDistance(m_owner.GetCurrTile()) <= sight)
			{
				m_aiType = AiType.Alert;
				break;
			}
			if(IsPatrolAI())
				Patrol(sight);
			target = null;
			break;

		case AiType.Alert:
			// 모두 경계하면 다 같이 진격한다.
			if(ObjectManager.Instance.IsEnableAlertAI())
				m_aiType = AiType.March;
			break;
		}

		if(target != null)
			m_owner.Attack(target);
		else
			m_owner.SetState(UnitState.ACTION_END);
	}

	// 가장 가까운 살아 있는 적. nexusFirst면 적 성단이 먼저.
	private Unit FindTarget(bool nexusFirst)
	{
		List<Unit> targetList = new List<Unit>();
		ObjectManager.Instance.CollectTargetList(m_owner, targetList);

		Unit target = null;
		foreach(Unit unit in targetList)
		{
			if(unit.IsCurrState(UnitState.DEAD)) continue;
			if(target != null && nexusFirst && unit.IsNexus() != target.IsNexus())
			{
				if(unit.IsNexus()) target = unit;
				continue;
			}
			if(target == null || unit.GetCurrTile().GetDistance(m_owner.GetCurrTile()) < target.GetCurrTile().GetDistance(m_owner.GetCurrTile()))
				target = unit;
		}
		return target;
	}

	/// <summary>
	/// Walks up to its move points toward the way point it heads for (the nearest at first); on
	/// arriving it heads for the next, round the loop.
	/// </summary>
	private void Patrol(int movePoint)
	{
		TileManager tileManager = TileManager.Instance;
		Tile currTile = m_owner.GetCurrTile();
		if(m_wayPoint == null)
			m_wayPoint = tileManager.FindNearWayPoint(currTile);
		if(m_wayPoint == null)
			return;
		if(m_wayPoint._Tile == currTile)
			m_wayPoint = tileManager.FindNextWayPoint(m_wayPoint);

		List<Tile> path = tileManager.pathFinding.FindPath(currTile, m_wayPoint._Tile);
		int step = System.Math.Min(path.Count, movePoint);
		while(step > 0 && path[step - 1].GetUseUnit() != null)
			step--;
		if(step > 0)
			m_owner.MoveTo(path[step - 1]);
	}
}
