using UnityEngine;

/// <summary>
/// A terrain button of the map tool's palette. Its SelectCustomButton sends SelectTile on a click.
/// </summary>
public class TileListButton : MonoBehaviour
{
    public SelectCustomButton m_button;
    private MapTerrain m_terrainType;

    public MapTerrain terrainType
    {
        get { return m_terrainType; }
        set
        {
            m_terrainType = value;
            name = value.ToString();
            m_button.m_background.spriteName = value.ToString();
        }
    }

    // 이 지형으로 칠하게 한다. ChangeTile이 모든 선택 표시를 끈 뒤에 켠다.
    public void SelectTile()
    {
        BattleMapTool.Instance.ChangeTile(m_terrainType);
        m_button.ShowSelect(true);
    }
}
