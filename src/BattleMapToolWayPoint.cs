using UnityEngine;

/// <summary>
/// A way point marker on a tile of the map tool, named after its number, e.g. "WayPoint0".
/// </summary>
public class BattleMapToolWayPoint : BattleMapToolBasicObject
{
    private int m_wayPointIndex;
    public BattleMapToolTile parentTile;

    public override bool IsWayPoint() { return true; }

    public int wayPointIndex
    {
        get { return m_wayPointIndex; }
        set
        {
            m_wayPointIndex = value;
            name = "WayPoint" + value;
        }
    }
}
