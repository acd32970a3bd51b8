/*
 * Builds one button per map text asset found under the map folder at start, and loads the clicked
 * map, then closes itself.
 */
using UnityEngine;

/// <summary>
/// Lists the maps under Resources/GameData/Map, one button each, and loads the one picked.
/// </summary>
public class BattleMapToolLoadPanel : GuiPanel
{
    public UIGrid m_grid;

    public void Start()
    {
        foreach (Object map in Resources.LoadAll("GameData/Map", typeof(TextAsset)))
        {
            GameObject obj = ResourceManager.Instance.ClonePrefab("CustomButton");
            // The button's name is the map name, which LoadMap reads back on click.
            obj.name = map.name;
            obj.GetComponent<CustomButton>().m_text.SetText(map.name);
            UIEventListener.Get(obj).onClick += LoadMap;
            Util.AddGridChild(obj, m_grid);
        }
        // The grid is laid out once, after every button has been added.
        m_grid.repositionNow = true;
    }

    public void OpenPanel()
    {
        ShowPanel();
    }

    void LoadMap(GameObject button)
    {
        BattleMapTool.Instance.LoadMap(button.name);
        ClosePanel();
    }
}
