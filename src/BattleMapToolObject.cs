using UnityEngine;

/// <summary>
/// Added to a map object (a tree, a rock) placed with the map tool: the prefab name and the angle
/// that the map file keeps. The game turns map objects about Z, and so does this.
/// </summary>
public class BattleMapToolObject : BattleMapToolBasicObject
{
    public string mapObjectName;
    private int m_angle = 0;

    public override bool IsMapObject() { return true; }

    public Vector3 pos
    {
        get { return transform.position; }
    }

    public int angle
    {
        get { return m_angle; }
    }

    public void RotateObject(int angle)
    {
        m_angle = (m_angle + angle) % 360;
        transform.Rotate(new Vector3(0f, 0f, angle));
    }
}
