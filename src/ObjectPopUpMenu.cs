using UnityEngine;

/// <summary>
/// The popup of a map object, gen or way point clicked twice in the map tool. Rotate turns a map
/// object a quarter; its remove button calls BattleMapTool.RemoveObject directly.
/// </summary>
public class ObjectPopUpMenu : MonoBehaviour
{
    private BattleMapToolBasicObject m_object;

    public void Show(bool show, BattleMapToolBasicObject obj = null)
    {
        m_object = obj;
        gameObject.SetActive(show);
    }

    // 맵 오브젝트만 돌아간다.
    public void Rotate()
    {
        if (m_object.IsMapObject())
            ((BattleMapToolObject)m_object).RotateObject(90);
    }
}
