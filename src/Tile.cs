using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One tile of the battle map: its terrain, its height in blocks, the unit standing on it and the
/// mark that blocks the turn unit's way this turn.
/// </summary>
public class Tile : MonoBehaviour {

	private TileManager m_tileManager;
	private int m_vertical;
	private int m_horizontal;
	private int m_level;			// 블럭 수. 0이면 구멍.
	private Unit m_useUnit;			// 서 있는 유닛
	private bool m_block;			// 이번 턴 유닛이 지나갈 수 없음

	public Vector3 pos { get; set; }
	public MapTerrain terrain { get; set; }

	public int vertical { get { return m_vertical; } }
	public int horizontal { get { return m_horizontal; } }

	public void SetTileIndex(TileManager tileManager, int vertical, int horizontal) {
		m_tileManager = tileManager;
		m_vertical = vertical;
		m_horizontal = horizontal;
		name = string.Format("Tile{0}_{1}", vertical, horizontal);
		transform.position = pos;
	}

	public void AddLevel() {
		m_level++;
	}

	// 블럭이 있고, 물이 아닌 타일만 설 수 있다.
	public bool CheckEnableMoveMapType() {
		return m_level >= 1 && terrain != MapTerrain.None && terrain != MapTerrain.Water01;
	}

	/// <summary>
	/// The four sides first (up, down, left, right), then with diagonal the four corners; tiles
	/// outside the map are left out.
	/// </summary>
	public void CollectNearTile(List<Tile> list, bool diagonal) {
		int[,] near = { {-1, 0}, {1, 0}, {0, -1}, {0, 1}, {-1, -1}, {-1, 1}, {1, -1}, {1, 1} };
		int num = diagonal ? 8 : 4;
		for(int i = 0; i < num; i++) {
			Tile tile = m_tileManager.GetTile(m_vertical + near[i, 0], m_horizontal + near[i, 1]);
			if(tile != null) {
				list.Add(tile);
			}
		}
	}

	public Unit GetUseUnit() {
		return m_useUnit;
	}

	// 유닛을 세운다. null이면 비운다. setPos가 false면 유닛을 옮기지 않는다 (스킬 이벤트가 옮기는 중).
	public void UseTile(Unit unit, bool setPos = true) {
		m_useUnit = unit;
		if(unit != null) {
			unit.SetCurrTile(this);
			if(setPos) unit.pos = pos;
		}
	}

	public void ReSetProperty() {
		m_block = false;
	}

	// 유닛이 서 있는 타일: 이번 턴 유닛은 지나갈 수 없다.
	public void SetProperty(Unit turnUnit) {
		m_block = true;
	}

	public bool IsBlock() {
		return m_block;
	}

	// 두 타일 사이의 칸 수 (가로 + 세로).
	public int GetDistance(Tile tile) {
		return System.Math.Abs(m_vertical - tile.m_vertical) + System.Math.Abs(m_horizontal - tile.m_horizontal);
	}
}
