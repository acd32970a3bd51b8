using UnityEngine;

/// <summary>
/// Base of what the map tool selects with a click: tiles, map objects, gens and way points. The
/// component sits on the object that holds the collider.
/// </summary>
public class BattleMapToolBasicObject : MonoBehaviour
{
    // 선택 표시 (없어도 된다)
    public GameObject m_select;

    public virtual bool IsTile() { return false; }
    public virtual bool IsMapObject() { return false; }
    public virtual bool IsGenObject() { return false; }
    public virtual bool IsWayPoint() { return false; }

    public void Click()
    {
        if (m_select != null)
            m_select.SetActive(true);
    }

    public void Reset()
    {
        if (m_select != null)
            m_select.SetActive(false);
    }
}
