using UnityEngine;

/// <summary>
/// The popup of a tile clicked twice in the map tool: the tile's level up and down, and the object
/// list. Its gen and way point buttons call BattleMapTool directly.
/// </summary>
public class TilePopUpMenu : MonoBehaviour
{
    private BattleMapToolTile m_tile;

    public void Show(bool show, BattleMapToolBasicObject obj = null)
    {
        m_tile = obj as BattleMapToolTile;
        gameObject.SetActive(show);
    }

    public void LevelUp()
    {
        m_tile.AddLevel();
    }

    public void LevelDown()
    {
        m_tile.RemoveLevel();
    }

    public void OpenObjectList()
    {
        BattleMapTool.Instance.m_objectListPanel.gameObject.SetActive(true);
    }
}
