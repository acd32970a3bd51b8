using UnityEngine;

/// <summary>
/// A gen (spawn point) marker on a tile of the map tool. It is named after its team and number,
/// e.g. "PLAYERGen0".
/// </summary>
public class BattleMapToolGenObject : BattleMapToolBasicObject
{
    private int m_genIndex;
    private TeamIndex m_teamIndex;
    public BattleMapToolTile parentTile;

    public override bool IsGenObject() { return true; }

    public int genIndex
    {
        get { return m_genIndex; }
        set
        {
            m_genIndex = value;
            name = string.Format("{0}Gen{1}", m_teamIndex, m_genIndex);
        }
    }

    public TeamIndex teamIndex
    {
        get { return m_teamIndex; }
        set
        {
            m_teamIndex = value;
            name = string.Format("{0}Gen{1}", m_teamIndex, m_genIndex);
        }
    }
}
