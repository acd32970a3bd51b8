/*
 * Builds and queries the battle grid. SetMap reads a map XML from Resources, places the
 * background, creates one Tile per grid cell through SetTile, applies terrain, height levels,
 * spawn and waypoint indices to tiles, and spawns map props. The grid array's first index is the
 * vertical row, bounded by m_top and m_bottom, and the second is the horizontal column, bounded by
 * m_left and m_right; GetTile checks both. Before each turn, ResetTileProperty clears path finding
 * and tile state and marks the tiles units stand on. Spawn lookups and FindNearEmptyTile pick
 * free, walkable tiles for new units.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;


public class TileManager : FFMonoBehaviour {

	static private TileManager instance;			// for Instance

	// 타일의 구성
	private PathFinding 	m_pathFinding;

	// 현역 타일 가장 자리
	public int m_left;
	/// <summary>
	/// m_left and m_right limit the second (horizontal) array index, and m_top and m_bottom limit
	/// the first (vertical) one; right and bottom are exclusive. SetTile sets them to 0 to width
	/// and 0 to height.
	/// </summary>
	public int m_right;
	public int m_top;
	public int m_bottom;

	// unity3d object가 아니다!!!
	private Tile[,] m_tileArray; // 타일의 구성

	// for Tile.cs
	public float 			m_tileSize = 1.2f;		// Tile Hierarchy View에 있는 Scale 크기보다 크게 처리해야 함. 그래서 1.2임. 

	// list
	private Dictionary<int, Tile> m_playerGenList = new Dictionary<int, Tile>();
	/// <summary>
	/// Spawn tiles keyed by the index given in the map file, one dictionary per side. The fallbacks
	/// look up key 0, so each side that is used needs a spawn with index 0.
	/// </summary>
	private Dictionary<int, Tile> m_npcGenList = new Dictionary<int, Tile>();
	private Dictionary<int, Tile> m_enemyGenList = new Dictionary<int, Tile>();

	// way point list
	private Dictionary<int, WayPointInfo> m_wayPointList = new Dictionary<int, WayPointInfo>();


	// ex) tree
	private List<GameObject> 	m_objectList = new List<GameObject>();

	/// <summary>
	/// Parent of each tile GameObject created by SetTile; it is made once in Awake.
	/// </summary>
	GameObject m_parentObject;

	public TileManager () {}

	static public TileManager Instance {
		get { return instance; }
	}

	// ==================================================================
	override public void Awake() {
		base.Awake();

		instance = this;

		// Path finding is created once here and reused across maps. ResetTileProperty resets it
		// each turn.
		m_pathFinding = new PathFinding();
		m_pathFinding.Init();

		m_parentObject = new GameObject("TileArray");
	}

	public void Update() {
	}

	// 맵을 삭제한다.
	public void Reset() {
		// Each tile GameObject is destroyed and its slot nulled, and so is each map object.
		// Calling this before any map is set throws, because the array is null.
		for(int i = 0; i < m_objectList.Count; i++) {
			Object.Destroy(m_objectList[i]);
		}
		m_objectList.Clear();

		// Array slots are nulled, but the array and bounds are kept, so GetTile returns null for
		// in-range cells until SetTile builds a new grid.
		for(int x = 0; x < m_tileArray.GetLength(0); x++) {
			for(int y = 0; y < m_tileArray.GetLength(1); y++) {
				Object.Destroy(m_tileArray[x, y].gameObject);
				m_tileArray[x, y] = null;
			}
		}
	}

	public void SetMap(string mapName) {
		if(m_tileArray != null) {
			// Only the reference is dropped. Tile objects from a previous map stay in the scene
			// unless Reset ran first, and props in m_objectList are not cleared here.
			m_tileArray = null;
		}

		// Spawn and waypoint lists are rebuilt from the new map, so old entries must go first.
		// Otherwise Dictionary.Add would throw on indices repeated across maps.
		m_playerGenList.Clear();
		m_npcGenList.Clear();
		m_enemyGenList.Clear();
		m_wayPointList.Clear();

		// Resources.Load takes a path relative to a Resources folder with no extension, and the
		// map is read as a TextAsset.
		string path = "GameData/Map/" + mapName; 
		var Asset = Resources.Load(path) as TextAsset;
		if(Asset == null) {
			Debug.Log(string.Format("{0}.xml file is null!!", path));
			return;
		}

		XmlDocument doc = new XmlDocument();
		doc.LoadXml(Asset.text);

		// SelectSingleNode on the document with a bare name matches only the root element, so the
		// XML root must be PROPERTY.
		XmlNode propertyNode = doc.SelectSingleNode("PROPERTY");
		if(propertyNode == null) {
			return;
		}

		foreach(XmlNode node in propertyNode.ChildNodes) {
			switch(node.Name) {
			case "BACKGROUND":
				string texName = string.Empty;
				Vector3 pos = Vector3.zero;
				// The background plane sits 0.01 below y=0 and is flattened to zero height. Only X
				// and Z come from the file.
				pos.y = -0.01f;
				Vector3 scale = Vector3.one;
				scale.y = 0.0f;
				foreach(XmlAttribute attr in node.Attributes) {
					if(attr.Name == "Name") {
						texName = attr.Value;
					}
					else if(attr.Name == "PosX") {
						pos.x = float.Parse(attr.Value);
					}
					else if(attr.Name == "PosZ") {
						pos.z = float.Parse(attr.Value);
					}
					else if(attr.Name == "SizeX") {
						scale.x = float.Parse(attr.Value);
					}
					else if(attr.Name == "SizeZ") {
						scale.z = float.Parse(attr.Value);
					}
				}

				BattleScene.Instance.m_map.gameObject.transform.position = pos;	
				BattleScene.Instance.m_map.gameObject.transform.localScale = scale;
				
				string bgpath = "Textures/Map/" + texName; 
				BattleScene.Instance.m_map.gameObject.GetComponent<Renderer>().material.mainTexture = Resources.Load(bgpath, typeof(Texture)) as Texture;
				break;

			case "GRID":
				foreach(XmlNode subNode in node.ChildNodes) {

					switch(subNode.Name) {
					// The x attribute becomes the first (vertical) array size and y the second. A
					// SIZE element must come before any TILE, because SetTileProperty indexes the
					// array it creates.
					case "SIZE":
						int numVertical = 0;
						int numHorizontal = 0;
						foreach(XmlAttribute attr in subNode.Attributes) {
							if(attr.Name == "x") {
								numVertical = int.Parse(attr.Value);
							}
							else if(attr.Name == "y") {
								numHorizontal = int.Parse(attr.Value);
							}
						}
					
						SetTile(numVertical, numHorizontal);
						break;
						
					case "TILE":
						int x = 0;
						int y = 0;
						// Defaults apply when an attribute is absent: Brick01, level 0, and -1 for
						// each spawn and waypoint index, which SetTileProperty reads as none.
						MapTerrain terrainType = MapTerrain.Brick01;
						int level = 0;
						int playerGen = -1;
						int npcGen = -1;
						int enemyGen = -1;
						int wayPoint = -1;

						foreach(XmlAttribute attr in subNode.Attributes) {
							if(attr.Name == "x") {
								x = int.Parse(attr.Value);
							}
							else if(attr.Name == "y") {
								y = int.Parse(attr.Value);
							}
							else if(attr.Name == "index") {
								// Enum.Parse takes the terrain's name or number as text. It throws
								// on an unknown value, which ends SetMap before the rest of the
								// map is read.
								terrainType = (MapTerrain)System.Enum.Parse(typeof(MapTerrain), attr.Value);
							}
							else if(attr.Name == "level") {
								level = int.Parse(attr.Value);
							}
							else if(attr.Name == "playergen") {
								playerGen = int.Parse(attr.Value);
							}
							else if(attr.Name == "npcgen") {
								npcGen = int.Parse(attr.Value);
							}
							else if(attr.Name == "enemygen") {
								enemyGen = int.Parse(attr.Value);
							}
							else if(attr.Name == "waypoint") {
								wayPoint = int.Parse(attr.Value);
							}
						}
						SetTileProperty(x, y, terrainType, level, playerGen, npcGen, enemyGen, wayPoint);
						break;
					}
				}
				
				break;
					
			case "OBJECT":
				foreach(XmlNode subNode in node.ChildNodes) {

					switch(subNode.Name) {
					case "OBJ":
						Vector3 pos1;
						pos1 = new Vector3();
						int angle = 0;
						string fileName = string.Empty;
						foreach(XmlAttribute attr in subNode.Attributes) {
							if(attr.Name == "x") {
								pos1.x = float.Parse(attr.Value);
							}
							else if(attr.Name == "y") {
								pos1.y = float.Parse(attr.Value);
							}
							else if(attr.Name == "z") {
								pos1.z = float.Parse(attr.Value);
							}
							else if(attr.Name == "name") {
								fileName = attr.Value;
							}
							else if(attr.Name == "angle") {
								angle = int.Parse(attr.Value);
							}
						}
						
						// The angle turns the prop about its Z axis. AddObject keeps the prop in
						// m_objectList so Reset can destroy it.
						AddObject(fileName, pos1, angle);
						break;
					}
				}
				
				break;
			}
		}
	}


	// tileArray 범위 밖의 index가 들어오면 null이 리턴.
	public Tile GetTile(int vertical, int horizontal) {
		// On a 10 x 8 grid (10 rows, 8 columns), GetTile(9, 7) returns the last cell, while
		// GetTile(10, 0) and GetTile(0, 8) return null.
		if(horizontal < m_left) {
			return null;
		}
		if(horizontal >= m_right) {
			return null;
		}
		if(vertical < m_top) {
			return null;
		}
		if(vertical >= m_bottom) {
			return null;
		}

		return m_tileArray[vertical, horizontal];
	}

	public Tile[,] GetTiles() {
		return m_tileArray;
	}

	public void AddObject(string fileName, Vector3 pos, int angle) {
		// The prefab name from the map is passed as is. Rotate applies the angle in degrees on top
		// of the prefab's own rotation.
		GameObject obj = ResourceManager.Instance.ClonePrefab (fileName);

		obj.transform.position = pos;
		obj.transform.Rotate(new Vector3(0f, 0f, angle));

		m_objectList.Add(obj);
	}
	
	public void SetTileProperty(MapTerrain terrainType) {
		// Sets one terrain on every tile and raises each tile by one level, whatever level it had.
		for(int x = 0; x < m_tileArray.GetLength(0); x++) {
			for(int y = 0; y < m_tileArray.GetLength(1); y++) {
				m_tileArray[x, y].terrain = terrainType;
				m_tileArray[x, y].AddLevel();
			}
		}
	}
	
	/// <summary>
	/// AddLevel is called level times, so 0 or less adds none. Dictionary.Add throws when two tiles
	/// share a spawn or waypoint index within one list.
	/// </summary>
	public void SetTileProperty(int x, int y, MapTerrain terrainType, int level, int playerGen, int npcGen, int enemyGen, int wayPointIndex) {
		Tile tile = m_tileArray[x, y];
		tile.terrain = terrainType;
		for(; level >= 1; level--) {
			tile.AddLevel();
		}

		if(playerGen != -1) {
			m_playerGenList.Add(playerGen, tile);
		}

		if(npcGen != -1) {
			m_npcGenList.Add(npcGen, tile);
		}

		if(enemyGen != -1) {
			m_enemyGenList.Add(enemyGen, tile);
		}

		// way point
		if(wayPointIndex != -1) {
			WayPointInfo info = new WayPointInfo();
			info._Tile = tile;
			info._wayPointIndex = wayPointIndex;
			m_wayPointList.Add(wayPointIndex, info);
		}
	}

	public void SetTile(int numVerticalTile, int numHorizontalTile) {
		// 기존 타일 배열이 있었다면 일단 삭제.
		if(m_tileArray != null) {
			m_tileArray = null;
		}

		// Dimensions are rows by columns. Each cell becomes a new GameObject under m_parentObject
		// with a thin trigger BoxCollider one tile wide, tagged Tile.
		m_tileArray = new Tile[numVerticalTile, numHorizontalTile];

		// 타일을 등록!
		for(int x = 0; x < numVerticalTile; x++) {
			for(int y = 0; y < numHorizontalTile; y++) {
				// 위치 파악
				Vector3 pos;
				pos = new Vector3();
				// Row x maps to world X and column y to world Z. With size 1.2, cell [2, 3] sits
				// at (2.4, 0, 3.6).
				pos.x = x * m_tileSize;
				pos.z = y * m_tileSize;


				// script attach
				GameObject obj = new GameObject("Tile");
				obj.transform.parent = m_parentObject.transform;

				BoxCollider boxCollider = obj.AddComponent<BoxCollider>();
				boxCollider.center = new Vector3(0f, 0.1f, 0f);
				boxCollider.size = new Vector3(m_tileSize, 0.05f , m_tileSize);
				boxCollider.isTrigger = true;

				obj.tag = "Tile";

				Tile tile = null;
					tile = obj.AddComponent<Tile>();

				tile.pos = pos;
				tile.SetTileIndex(this, x, y);
				m_tileArray[x, y] = tile;
			}
		}

		// 타일의 현재 영역 저장.
		m_left = 0;
		// The bounds match the new array: the column count is the horizontal limit and the row
		// count the vertical one.
		m_right = numHorizontalTile;
		m_top = 0;
		m_bottom = numVerticalTile;
	}

	// 각 타일에게 property를 정해준다.
	public void ResetTileProperty(Unit turnUnit) {
		// 일단 길찾기 알고리즘 node 초기화. 
		pathFinding.Reset();

		// 알고리즘에 사용된 trail도 초기화.
		pathFinding.ResetTrail();

		// The loop goes row then column, matching the [vertical, horizontal] layout. Every tile is
		// cleared before any unit marks its tile.
		for(int y = 0; y < m_bottom; y++) {
			for(int x = 0; x < m_right; x++) {
				m_tileArray[y, x].ReSetProperty();
			}
		}
		
		if(turnUnit == null) {
			return;
		}
		
		List<Unit> unitList = ObjectManager.Instance.GetUnitList();
		for(int i=0; i<unitList.Count; i++) {
			Unit unit = unitList[i];
			// Each listed unit must stand on a tile, since its tile is used without a null check.
			// A gigantic unit also marks its surrounding tiles, unless the turn unit is gigantic
			// too.
			Tile tile = unit.GetCurrTile();
			tile.SetProperty(turnUnit);
			
			// gigantic 몹인 경우... 그 유닛에 해당하는 타일을 추출합니다. 
			if(unit.IsGigantic()) {
				if(turnUnit.IsGigantic()) continue;
					
				List<Tile> gigantTileList = new List<Tile>();
				tile.CollectNearTile(gigantTileList, true);
				
				for(int j=0; j<gigantTileList.Count; j++) {
					gigantTileList[j].SetProperty(turnUnit);
				}
				gigantTileList.Clear();
				gigantTileList = null;
			}
		}
	}
	// gen tile =======================================================
	public Dictionary<int, Tile> GetPlayerGenList() { return m_playerGenList; }
	// only used by test
	public Tile GetPlayerGen(int genIndex) {
		// The range check uses the number of spawns, but the lookup is by key, so keys must run
		// from 0 to Count-1. With keys 0, 1 and 2, an index of 5 logs and falls back to key 0. The
		// result is the spawn itself if it is free, or a free walkable tile found from it.
		if(genIndex < 0 || m_playerGenList.Count <= genIndex) {
			Debug.Log(string.Format("max={0}, index={1} Out of Bounds", m_playerGenList.Count, genIndex));
			return FindNearEmptyTile(m_playerGenList[0]);
		}
		return FindNearEmptyTile(m_playerGenList[genIndex]);
	}

	public Tile GetRandomPlayerGen() {
		return GetRandomGen(m_playerGenList);
	}

	// only used by test
	public Tile GetNpcGen(int genIndex) {
		// Same fallback rule as GetPlayerGen, applied to the NPC spawns.
		if(genIndex < 0 || m_npcGenList.Count <= genIndex) {
			Debug.Log(string.Format("max={0}, index={1} Out of Bounds", m_npcGenList.Count, genIndex));
			return FindNearEmptyTile(m_npcGenList[0]);
		}
		return FindNearEmptyTile(m_npcGenList[genIndex]);
	}

	public Tile GetRandomNpcGen() {
		return GetRandomGen(m_npcGenList);
	}
	
	// only used by test
	public Tile GetEnemyGen(int genIndex) {
		if(genIndex < 0 || m_enemyGenList.Count <= genIndex) {
			Debug.Log(string.Format("max={0}, index={1} Out of Bounds", m_enemyGenList.Count, genIndex));
			return FindNearEmptyTile(m_enemyGenList[0]);
		}
		return FindNearEmptyTile(m_enemyGenList[genIndex]);
	}
	
	public Tile GetRandomEnemyGen() {
		return GetRandomGen(m_enemyGenList);
	}

	/// <summary>
	/// Only spawn tiles that no unit stands on are considered. If all are taken, the nearest free
	/// tile to spawn 0 of the same list is used.
	/// </summary>
	public Tile GetRandomGen(Dictionary<int, Tile> randomSourceList) {
		// Random.Range with int arguments excludes the upper bound, so each free spawn tile has an
		// equal chance.
		List<Tile> tempList = new List<Tile>();
		foreach(KeyValuePair<int, Tile> info in randomSourceList) {
			if(info.Value.GetUseUnit() != null) { continue; }
			tempList.Add(info.Value);
		}
		
		Tile tile = null;
		if(tempList.Count == 0) {
			// Key 0 must exist in the list here, or the lookup throws KeyNotFoundException.
			tile = FindNearEmptyTile(randomSourceList[0]);
		}
		else {
			tile = tempList[Random.Range(0, tempList.Count)];
		}
		
		tempList.Clear();
		tempList = null;
		
		return tile;
	}
	// ====== find near way Point
	public WayPointInfo FindNearWayPoint(Tile currTile) {
		// Picks the waypoint whose tile is closest in a straight line to currTile, ignoring walls
		// and path cost. On a tie, the first one enumerated wins.
		if(m_wayPointList.Count == 0) { return null; }

		float minDist = 999999f;
		WayPointInfo minInfo = null;

		foreach(KeyValuePair<int, WayPointInfo> info in m_wayPointList) {
			float dist = Vector3.Distance(currTile.pos, info.Value._Tile.pos);
			if(dist < minDist) {
				minInfo = info.Value;
				minDist = dist;
			}
		}

		return minInfo;
	}

	public WayPointInfo FindNextWayPoint(WayPointInfo info) {
		if(m_wayPointList.Count == 0) { return null; }

		// 휙휙 돌다가 맨 마지막
		if(info._wayPointIndex >= m_wayPointList.Count - 1) {
			// Waypoints form a loop keyed 0 to Count-1: with 4 waypoints, index 3 leads to 0 and
			// index 1 leads to 2. A gap in the keys makes the lookup throw.
			return m_wayPointList[0];
		}
		else {
			return m_wayPointList[info._wayPointIndex + 1];
		}
	}

	// gen tile =======================================================

	// near empty tile
	public Tile FindNearEmptyTile(Tile tile) {
		// A start tile that is free and walkable is returned as is. Otherwise the recursive search
		// below runs with a fresh visited list.
		if(tile.GetUseUnit() == null && tile.CheckEnableMoveMapType()) {
			return tile;
		}

		List<Tile> closeTileList = new List<Tile>();
		Tile resultTile = ProcessFindNearEmptyTile(tile, closeTileList);
		// Null means no reachable free tile was found, and callers must handle it.
		if( resultTile == null ) { Debug.Log("AAAAAA"); return null; }

		return resultTile;
	}

	/// <summary>
	/// Depth-first search. It first checks all neighbours of tile for a free walkable one, then
	/// marks tile visited and recurses into each neighbour in order. The result is near but not
	/// always the nearest: a tile two steps away through the first neighbour is found before one
	/// two steps away elsewhere.
	/// </summary>
	private Tile ProcessFindNearEmptyTile(Tile tile, List<Tile> closeTileList) {
		if(tile == null) { return null; }

		// 이미 닫힌 타일이라면? 스킵~!
		if(closeTileList.Contains(tile)) { return null; }

		// 현재 타일이 이동 가능한 타일이 아니라면?...
		if(tile.CheckEnableMoveMapType() == false) {
			// Unwalkable tiles are marked visited and neither returned nor expanded, so the search
			// does not pass through them. When the start tile itself is unwalkable, the search
			// returns null at once.
			closeTileList.Add(tile);
			return null;
		}

		// 사방팔방 타일 수집
		List<Tile> nearTileList = new List<Tile>();
		tile.CollectNearTile(nearTileList, true);

		// 수집한 타일중에... Unit이 안세워져 있는 타일이 있다면 리턴.
		for(int i=0; i<nearTileList.Count; i++) {
			// 이동 가능 타일이지만, 유닛이 이미 세워져 있다면,...
			if(nearTileList[i].GetUseUnit() != null) { continue; }
			if(nearTileList[i].CheckEnableMoveMapType() == false) { continue; }

			return nearTileList[i];
		}

		// 다 찾아봤는데 없다면...
		closeTileList.Add(tile);

		for(int i = 0; i < nearTileList.Count; i++) {
			Tile closeTile = ProcessFindNearEmptyTile(nearTileList[i], closeTileList);
			if(closeTile != null) {
				return closeTile;
			}
		}

		return null;
		
	}
	
	/// <summary>
	/// Exposes the single PathFinding made in Awake.
	/// </summary>
	public PathFinding pathFinding { get { return m_pathFinding; } }

	// gen tile =======================================================
}
