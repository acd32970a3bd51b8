using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One cell of the map tool's grid: a stack of blocks drawn with the cell's terrain. The level is
/// the number of blocks, base block included, which is what the map file keeps.
/// </summary>
public class BattleMapToolTile : BattleMapToolBasicObject
{
    public float m_blockHeight = 0.3f;

    private MapTerrain m_terrainType = MapTerrain.None;
    private List<GameObject> m_blockList = new List<GameObject>();

    public override bool IsTile() { return true; }

    public Vector3 pos
    {
        get { return transform.position; }
        set
        {
            transform.position = value;
            // 줄, 칸 번호로 이름을 붙인다.
            float size = BattleMapTool.Instance.m_tileSize;
            name = string.Format("Tile{0}_{1}", Mathf.RoundToInt(value.x / size), Mathf.RoundToInt(value.z / size));
        }
    }

    public MapTerrain terrainType
    {
        get { return m_terrainType; }
        set { ChangeTile(value); }
    }

    // 바닥 블록 하나를 쌓는다.
    public void AddTile()
    {
        AddLevel();
    }

    public void ChangeTile(MapTerrain terrainType)
    {
        m_terrainType = terrainType;
        GetComponent<Renderer>().material.mainTexture = (Texture)Resources.Load("Textures/Tile/" + terrainType, typeof(Texture));
    }

    public void AddLevel()
    {
        GameObject block = new GameObject("Block");
        block.transform.parent = transform;
        block.transform.localPosition = new Vector3(0f, m_blockList.Count * m_blockHeight, 0f);
        m_blockList.Add(block);
    }

    // 바닥 블록은 남긴다.
    public void RemoveLevel()
    {
        if (m_blockList.Count <= 1)
            return;

        Destroy(m_blockList[m_blockList.Count - 1]);
        m_blockList.RemoveAt(m_blockList.Count - 1);
    }

    public int GetLevel()
    {
        return m_blockList.Count;
    }

    // 맨 위 블록의 윗면.
    public Vector3 GetObjectPos()
    {
        return pos + new Vector3(0f, m_blockList.Count * m_blockHeight, 0f);
    }
}
