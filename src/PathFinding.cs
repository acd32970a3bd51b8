using System.Collections.Generic;

/// <summary>
/// Breadth-first search over the battle map's tiles: walkable tiles that the turn's marks do not
/// block. The trail is the last path found, from the first step to the goal.
/// </summary>
public class PathFinding
{
	private Dictionary<Tile, Tile> m_parentList = new Dictionary<Tile, Tile>();	// 노드: 타일 -> 온 타일
	private List<Tile> m_trail = new List<Tile>();

	public PathFinding()
	{
	}

	public void Init()
	{
		Reset();
		ResetTrail();
	}

	// 노드 초기화
	public void Reset()
	{
		m_parentList.Clear();
	}

	// 길 초기화
	public void ResetTrail()
	{
		m_trail.Clear();
	}

	/// <summary>
	/// The path from start to goal, start left out; empty when the goal cannot be reached. The goal
	/// itself may be blocked (a unit stands there), so a path can end next to it.
	/// </summary>
	public List<Tile> FindPath(Tile start, Tile goal)
	{
		Reset();
		ResetTrail();

		Queue<Tile> openList = new Queue<Tile>();
		openList.Enqueue(start);
		m_parentList.Add(start, null);

		List<Tile> nearTileList = new List<Tile>();
		while(openList.Count > 0) {
			Tile tile = openList.Dequeue();
			if(tile == goal) {
				for(; tile != start; tile = m_parentList[tile]) {
					m_trail.Insert(0, tile);
				}
				break;
			}

			nearTileList.Clear();
			tile.CollectNearTile(nearTileList, false);
			for(int i = 0; i < nearTileList.Count; i++) {
				Tile near = nearTileList[i];
				if(m_parentList.ContainsKey(near)) continue;
				if(near.CheckEnableMoveMapType() == false) continue;
				if(near.IsBlock() && near != goal) continue;

				m_parentList.Add(near, tile);
				openList.Enqueue(near);
			}
		}

		return m_trail;
	}
}
