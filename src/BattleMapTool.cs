/*
 * Drives a Unity battle-map editor: it builds a grid of tile objects, lets the user select, paint
 * and raise tiles, and places spawn markers ("gens"), way points and prop objects on them. Each
 * frame, Update picks the nearest tagged object under a mouse click. It paints a selected tile
 * with the palette terrain, or opens a popup menu when the same object is clicked twice. Gens and
 * way points live in fixed-size arrays whose slot number is their index. Props live in a list.
 * LoadMap rebuilds all of this from an XML TextAsset under Resources/GameData/Map, and Save writes
 * it back in the same element and attribute layout, so the two must change together.
 */
using UnityEngine;
using System.Xml;
using System.Collections.Generic;
using System;

public class BattleMapTool : FFMonoBehaviour
{
    /// <summary>
    /// Set in Awake, so other components can reach the editor through Instance only after this
    /// object has awakened.
    /// </summary>
    private static BattleMapTool instance;
    public static BattleMapTool Instance { get { return instance; } }
    public BattleMapToolLoadPanel m_loadPanel;
    
    public GameObject m_tileListObject;
    public GameObject m_background;

    public UILabel m_mapSizeLabel;
    public UILabel m_backgroundName;

    /// <summary>
    /// Number of rows: the first index of m_tileArray, laid out along world X.
    /// </summary>
    private int m_verticalNum = 0;
    /// <summary>
    /// Number of columns: the second index of m_tileArray, laid out along world Z.
    /// </summary>
    private int m_horizontalNum = 0;

    /// <summary>
    /// Indexed [row, column]. It is null until the first SetTile and again after Reset.
    /// </summary>
    private BattleMapToolTile[,] m_tileArray;
    public UIInput m_sizeX;
    public UIInput m_sizeY;
    public UILabel m_mapName;

    /// <summary>
    /// Only used inside Update to hold the hits of the last click ray.
    /// </summary>
    private RaycastHit[] m_rayHits;
    /// <summary>
    /// The current selection. It is null when nothing is selected, and may be a tile, a prop, a gen
    /// or a way point.
    /// </summary>
    private BattleMapToolBasicObject m_clickObject;

    public TilePopUpMenu m_tilePopupMenu;
    public ObjectPopUpMenu m_objectPopupMenu;

    /// <summary>
    /// Tracks whether the tile palette panel is shown. Start turns it on, and OpenTilePalette flips
    /// it.
    /// </summary>
    private bool m_showTileLIst = false;
    public UIPanel m_tileListPanel;
    public UIGrid m_tileListGrid;
    /// <summary>
    /// Terrain picked in the palette. While it is None, clicking a tile only selects it. Otherwise
    /// each click on a tile also repaints it, and newly created tiles start with it.
    /// </summary>
    private MapTerrain m_terrain = MapTerrain.None;

    public UIPanel m_objectListPanel;
    public UIGrid m_objectListGrid;

    /// <summary>
    /// A slot number is the gen's index as written to the map file, and null marks a free slot.
    /// Player gens have 20 slots, while NPC, enemy and way point arrays have 40 each.
    /// </summary>
    private BattleMapToolGenObject[] m_playerGen = new BattleMapToolGenObject[20];
    private BattleMapToolGenObject[] m_npcGen = new BattleMapToolGenObject[40];
    private BattleMapToolGenObject[] m_enemyGen = new BattleMapToolGenObject[40];

    private BattleMapToolWayPoint[] m_wayPoint = new BattleMapToolWayPoint[40]; 

    /// <summary>
    /// Every placed prop. Save writes this list to the OBJECT element, and Reset and RemoveObject
    /// destroy its entries.
    /// </summary>
    private List<BattleMapToolObject> m_objectList = new List<BattleMapToolObject>();

    /// <summary>
    /// World spacing between tile centres. RefreshBackgroundTexture also uses it as the unit for
    /// scaling the background.
    /// </summary>
    public float m_tileSize = 1.2f;

    public override void Awake()
    {
        base.Awake();
        instance = this;
        // Prefabs are loaded here, before Start and before any click, because every later
        // ClonePrefab call by name depends on them.
        ResourceManager.Instance.LoadAllPrefab();
    }
    // Use this for initialization
    public void Start ()
    {
        // Add Tile Button List
        m_terrain = MapTerrain.None;
        // Creates one palette button per terrain value from Brick01 up to, but not including,
        // integer value 6. The cast is needed because the loop bound is compared as an int.
        for (MapTerrain i = MapTerrain.Brick01; (int)i < 6; i++ )
        {
            GameObject obj = ResourceManager.Instance.ClonePrefab("TileListButton");
            TileListButton com = obj.GetComponent<TileListButton>();
            com.terrainType = i;
            
            Util.AddGridChild(obj, m_tileListGrid);
        }
        // Asks the grid to lay out the new buttons. The palette then starts out visible, matching
        // m_showTileLIst.
        m_tileListGrid.repositionNow = true;
        m_tileListPanel.gameObject.SetActive(true);
        m_showTileLIst = true;

        // Add Object Button List
        UnityEngine.Object[] objList = Resources.LoadAll("Prefab/BattlePrefab/Object", typeof(GameObject));
        // Each GameObject prefab in this Resources folder gets a button labelled with its name.
        // AddObject(GameObject) later reads that label back and uses it as the prefab name for
        // ClonePrefab, so the label must match a prefab name exactly.
        foreach (UnityEngine.Object obj in objList)
        {
            GameObject gameObj = (GameObject)obj;
            GameObject tempObj = ResourceManager.Instance.ClonePrefab("CustomButton");
            CustomButton button = tempObj.GetComponent<CustomButton>();
            button.m_text.SetText(gameObj.name);

            UIEventListener listener = UIEventListener.Get(tempObj);
            listener.onClick += AddObject;

            Util.AddGridChild(tempObj, m_objectListGrid);
        }

        m_objectListGrid.repositionNow = true;
    }

    void Update()
    {
        // Delete removes only non-tile selections. Tiles are never deleted one by one, only
        // through Reset.
        if(m_clickObject != null && m_clickObject.IsTile() == false)
        {
            if (Input.GetKeyDown(KeyCode.Delete))
            {
                RemoveObject();
            }
        }

        if (UICamera.currentCamera == null) return;

        Ray ray = UICamera.currentCamera.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit = new RaycastHit();
        // A hit by the UI camera ray means the pointer is over UI, so the click is left to the UI
        // and the map is not touched.
        if (Physics.Raycast(ray, out hit))
            return;
        if (false == Input.GetMouseButtonDown(0)) return;
        
        Ray camRay = Camera.main.ScreenPointToRay( Input.mousePosition );
        // RaycastAll does not sort its hits by distance, so the loop below picks the nearest hit
        // by comparing distances itself.
        m_rayHits = Physics.RaycastAll( camRay );

        if (m_rayHits.Length == 0)
        {
            ResetObject();
            return;
        }

        float minDis = 999999.0f;
        BattleMapToolBasicObject clickObject = null;
        
        for (int i = 0; i < m_rayHits.Length; i++)
        {
            // Only these three tags can be selected. The nearest such hit wins even when some
            // untagged collider is closer.
            if (m_rayHits[i].collider.gameObject.tag == "MaptoolTile" 
                || m_rayHits[i].collider.gameObject.tag == "MapObject"
                || m_rayHits[i].collider.gameObject.tag == "GenObject")
            {
                BattleMapToolBasicObject tempObject = m_rayHits[i].collider.GetComponent<BattleMapToolBasicObject>();
                if (clickObject == null)
                {
                    clickObject = tempObject;
                    minDis = m_rayHits[i].distance;
                }
                else
                {
                    if (minDis > m_rayHits[i].distance)
                    {
                        clickObject = tempObject;
                        minDis = m_rayHits[i].distance;
                    }
                }
            }
        }

        if (clickObject == null)
        {
            ResetObject();
            return;
        }

        // Clears the highlight of the previous selection before the new one is highlighted by
        // Click below.
        if(m_clickObject != null)
        {
            m_clickObject.Reset();
        }

        // A second click on the already selected object opens its popup: the tile menu for tiles,
        // the object menu for everything else. A first click only selects.
        if(m_clickObject == clickObject)
        {
            if (m_clickObject.IsTile())
            {
                m_tilePopupMenu.Show(true, m_clickObject);
            }
            else
            {
                m_objectPopupMenu.Show(true, m_clickObject);
            }
        }


        m_clickObject = clickObject;
        m_clickObject.Click();

        // Painting happens on every click of a tile while a terrain is picked, including the
        // second click that opens the popup.
        if (m_clickObject.IsTile() == true)
        {
            if (m_terrain != MapTerrain.None)
            {
                BattleMapToolTile tile = (BattleMapToolTile)m_clickObject;
                tile.ChangeTile(m_terrain);
            }
        }
    }
    /// <summary>
    /// Polls once a second for a change of the background texture. When the texture's name differs
    /// from the label, the label is updated and the plane is refitted. When the names already
    /// match, for example after LoadMap set both to the same name, the stored position and scale
    /// are left alone.
    /// </summary>
    public override void UpdateOneSecond()
    {
        Renderer meshRenderer = m_background.GetComponent<Renderer>();

        if(m_background == null || meshRenderer == null || meshRenderer.material == null)
        {
            return;
        }

        // With no texture the label is cleared, so a later Save writes an empty background name.
        if(meshRenderer.material.mainTexture == null)
        {
            if(m_backgroundName.text != string.Empty)
            {
                m_backgroundName.text = string.Empty;
            }
            return;
        }

        if(m_backgroundName.text == meshRenderer.material.mainTexture.name)
        {
            return;
        }

        m_backgroundName.text = meshRenderer.material.mainTexture.name;
        RefreshBackgroundTexture();
    }

    /// <summary>
    /// Expects a non-tile selection, which is what Update checks before calling this. Destroying
    /// the object and nulling its slot frees that gen or way point number, and the next PlayerGen,
    /// NpcGen, EnemyGen or WayPoint call reuses the lowest free slot.
    /// </summary>
    public void RemoveObject()
    {
        if(m_clickObject.IsMapObject() == true)
        {
            m_objectList.Remove((BattleMapToolObject)
                m_clickObject);

            Destroy(m_clickObject.gameObject);
        }
        else if(m_clickObject.IsGenObject())
        {
            BattleMapToolGenObject genObject = (BattleMapToolGenObject)m_clickObject;
            // A gen is filed by team: PLAYER and ENEMY have their own arrays, and any other team
            // goes to the NPC array.
            if(genObject.teamIndex == TeamIndex.PLAYER)
            {
                int index = genObject.genIndex;
                Destroy(m_clickObject.gameObject);    
                m_playerGen[index] = null;
            }
            else if (genObject.teamIndex == TeamIndex.ENEMY)
            {
                int index = genObject.genIndex;
                Destroy(m_clickObject.gameObject);    
                m_enemyGen[index] = null;
            }
            else
            {
                int index = genObject.genIndex;
                Destroy(m_clickObject.gameObject);
                m_npcGen[index] = null;
            }
        }
        else if (m_clickObject.IsWayPoint())
        {
            BattleMapToolWayPoint waypoint = (BattleMapToolWayPoint)m_clickObject;
            int index = waypoint.wayPointIndex;
            Destroy(m_clickObject.gameObject);
            m_wayPoint[index] =null;
        }

        // Clears the selection, so the destroyed object is not referenced and the popups close.
        ResetObject();
    }

    /// <summary>
    /// Drops the selection, un-highlights it and hides both popup menus. Clicks on empty space use
    /// this too.
    /// </summary>
    public void ResetObject()
    {
        if (m_clickObject != null)
        {
            m_clickObject.Reset();
            
        }
        
        m_clickObject = null;
        m_tilePopupMenu.Show(false);
        m_objectPopupMenu.Show(false);
    }


    /// <summary>
    /// Reads the size fields as rows (X field) and columns (Y field). A zero or negative size does
    /// nothing. int.Parse throws on text that is not a whole number.
    /// </summary>
    public void Create()
    {
        int sizeX = int.Parse(m_sizeX.value);
        int sizeY = int.Parse(m_sizeY.value);

        if (sizeX < 1)
            return;
        if (sizeY < 1)
            return;

        SetTile(sizeX, sizeY);
    }

    /// <summary>
    /// Builds a fresh grid, first destroying the current map through Reset if one exists. Tile
    /// [row, column] sits at world (row * m_tileSize, 0, column * m_tileSize). For example, with
    /// tile size 1.2, tile [2, 3] lands at (2.4, 0, 3.6).
    /// </summary>
    public void SetTile (int verticalNum, int horizontalNum)
    {
        if (m_tileArray != null)
        {
            Reset();
        }

        m_verticalNum = verticalNum;
        m_horizontalNum = horizontalNum;

        m_tileArray = new BattleMapToolTile[m_verticalNum, m_horizontalNum];

        for(int y = 0; y < m_verticalNum; y++)
        {
            for(int x = 0; x < m_horizontalNum; x++)
            {
                Vector3 pos = new Vector3();
                pos.x = y * m_tileSize;
                pos.z = x * m_tileSize;
                pos.y = 0;
                GameObject obj = ResourceManager.Instance.ClonePrefab("MapTile",pos);

                BattleMapToolTile tile = obj.GetComponent<BattleMapToolTile>();
                tile.pos = pos;
                // New tiles take the current palette terrain, so a map created while a terrain is
                // picked starts fully painted.
                tile.terrainType = m_terrain;
                tile.AddTile();

                m_tileArray[y, x] = tile;

                // Tiles are parented under the container that Reset later empties.
                obj.transform.parent = m_tileListObject.transform;
            }
        }

        m_mapSizeLabel.text = string.Format("Size:{0} X {1}", m_verticalNum, m_horizontalNum);
    }

    /// <summary>
    /// Scales the plane to whole 40-pixel tile cells and centres it on the grid. For a 1000 x 800
    /// texture with tile size 1.2: 1000 / 40 = 25 and 800 / 40 = 20 cells, giving a scale of 30 x
    /// 24. The integer division happens before the multiplication, so leftover pixels are dropped.
    /// </summary>
    public void RefreshBackgroundTexture()
    {
        // The texture on the plane is fitted as it is; it is not loaded again by its name.
        Texture texture = m_background.GetComponent<Renderer>().material.mainTexture;
        Vector3 scale = m_background.transform.localScale;

        int sizeX = texture.width / 40;
        int sizeZ = texture.height / 40;
      
        scale.x = texture.width / 40 * m_tileSize;
        scale.z = texture.height / 40 * m_tileSize;
        m_background.transform.localScale = scale;

        Vector3 pos = new Vector3();
        // The centre is first placed at half the grid length. It is then shifted by half a tile
        // when the cell count and the row count differ by an even number, and by a whole tile
        // otherwise. For example, 25 cells over 20 rows gives 12 - 1.2 = 10.8. A negative odd
        // difference gives remainder -1 in C#, so it also takes the whole-tile branch.
        pos.x = m_verticalNum * m_tileSize / 2;

        if ((sizeX - m_verticalNum) % 2 == 0)
        {
            pos.x -= m_tileSize / 2;
        }
        else
        {
            pos.x -= m_tileSize;
        }

        // Keeps the background just below the tile plane at y = 0.
        pos.y = -0.01f;
        pos.z = m_horizontalNum * m_tileSize / 2;

        if ((sizeZ - m_horizontalNum) % 2 == 0)
        {
            pos.z -= m_tileSize / 2;
        }
        else
        {
            pos.z -= m_tileSize;
        }
        m_background.transform.position = pos;
    }

    /// <summary>
    /// Destroys every tile, prop, gen and way point and zeroes the grid size, leaving an empty
    /// editor. The background is not touched.
    /// </summary>
    public void Reset()
    {
        for (int y = 0; y < m_verticalNum; y++)
        {
            for (int x = 0; x < m_horizontalNum; x++)
            {
                BattleMapToolTile tile = m_tileArray[y, x];
                Destroy(tile.gameObject);
            }
        }

        for (int i = 0; i < m_objectList.Count; i++)
        {
            Destroy(m_objectList[i].gameObject);
        }
        m_objectList.Clear();

        for(int i = 0; i < m_playerGen.Length; i++)
        {
            if (m_playerGen[i] != null)
            {
                Destroy(m_playerGen[i].gameObject);
                m_playerGen[i] = null;
            }
        }

        for (int i = 0; i < m_npcGen.Length; i++)
        {
            if (m_npcGen[i] != null)
            {
                Destroy(m_npcGen[i].gameObject);
                m_npcGen[i] = null;
            }
        }

        for (int i = 0; i < m_enemyGen.Length; i++)
        {
            if (m_enemyGen[i] != null)
            {
                Destroy(m_enemyGen[i].gameObject);
                m_enemyGen[i] = null;
            }
        }

        for (int i = 0; i < m_wayPoint.Length; i++)
        {
            if (m_wayPoint[i] != null)
            {
                Destroy(m_wayPoint[i].gameObject);
                m_wayPoint[i] = null;
            }
        }

        // Destroy only takes effect at the end of the frame, so the dying children are detached
        // now. Otherwise they would still sit under the container when SetTile parents new tiles
        // in the same call.
        m_tileListObject.transform.DetachChildren();
        m_tileArray = null;
        m_verticalNum = 0;
        m_horizontalNum = 0;
        ResetObject();
    }

    public void Load()
    {
        m_loadPanel.OpenPanel();
    }

    /// <summary>
    /// The name is shown first, even when loading fails, and Save later uses this label as the file
    /// name. Elements are applied in document order. A SIZE that comes after OBJ entries would make
    /// SetTile's Reset destroy those props again, so the file is expected to list BACKGROUND, GRID
    /// and OBJECT in the order Save writes them.
    /// </summary>
    public void LoadMap (string fileName)
    {
        m_mapName.text = fileName;
        string fullPath = "GameData/Map/" + fileName;

        TextAsset asset = Resources.Load(fullPath) as TextAsset;

        if (asset == null)
        {
            Debug.Log(string.Format("{0}.xml file is null!!", fullPath));
            return;
        }
        
        // XML Document Loading
        XmlDocument doc = new XmlDocument();
        // With no resolver, the parser does not fetch external resources such as DTDs or entities
        // that the text might refer to.
        doc.XmlResolver = null;
        doc.LoadXml(asset.text);

        XmlNode rootNode = doc.SelectSingleNode("PROPERTY");
        if (null == rootNode) return;

        foreach (XmlNode nodeChild in rootNode.ChildNodes)
        {
            switch (nodeChild.Name)
            {
                case "BACKGROUND":
                    {
                        string backgroundFileName = string.Empty;
                        // Attributes missing from the file fall back to zero position and unit
                        // scale. The y values keep the plane flat and just under the tiles.
                        Vector3 pos = Vector3.zero;
                        pos.y = -0.01f;
                        Vector3 scale = Vector3.one;
                        scale.y = 0.0f;

                        foreach (XmlAttribute attribute in nodeChild.Attributes)
                        {
                            if(attribute.Name == "Name")
                            {
                                backgroundFileName = attribute.Value;
                            }
                            else if (attribute.Name == "PosX")
                            {
                                pos.x = float.Parse(attribute.Value);
                            }
                            else if (attribute.Name == "PosZ")
                            {
                                pos.z = float.Parse(attribute.Value);
                            }
                            else if (attribute.Name == "SizeX")
                            {
                                scale.x = float.Parse(attribute.Value);
                            }
                            else if (attribute.Name == "SizeZ")
                            {
                                scale.z = float.Parse(attribute.Value);
                            }
                        }


                        m_background.transform.position = pos;
                        m_background.transform.localScale = scale;

                        m_backgroundName.text = backgroundFileName;
                        string imageFileName = "Textures/Map/" + backgroundFileName;
                        // The texture comes from Resources/Textures/Map by the stored name. If
                        // nothing is found there, the material ends up with no texture, and
                        // UpdateOneSecond then clears the label.
                        m_background.GetComponent<Renderer>().material.mainTexture = (Texture)Resources.Load(imageFileName, typeof(Texture));
                        
                        break;
                    }
                

                case "GRID":
                    {
                        foreach (XmlNode childNode in nodeChild.ChildNodes)
                        {
                            switch (childNode.Name)
                            {
                                case "SIZE":
                                    {
                                        int sizeX = 0;
                                        int sizeY = 0;

                                        foreach (XmlAttribute attribute in childNode.Attributes)
                                        {
                                            if (attribute.Name == "x")
                                            {
                                                sizeX = int.Parse(attribute.Value);
                                            }
                                            else if (attribute.Name == "y")
                                            {
                                                sizeY = int.Parse(attribute.Value);
                                            }
                                        }
                                        // SIZE must come before any TILE, because SetTileProperty
                                        // indexes the array that SetTile creates here. A missing
                                        // attribute leaves that size at 0.
                                        SetTile(sizeX, sizeY);
                                        break;
                                    }

                                case "TILE":
                                    {
                                        int x = 0;
                                        int y = 0;
                                        MapTerrain tileIndex = MapTerrain.None;
                                        int level = 0;
                                        // -1 means the tile has no marker of that kind. A present
                                        // value is used directly as the slot number in the
                                        // matching array.
                                        int playerGen = -1;
                                        int npcGen = -1;
                                        int enemyGen = -1;
                                        int wayPointIndex = -1;

                                        foreach (XmlAttribute attribute in childNode.Attributes)
                                        {
                                            if (attribute.Name == "x")
                                            {
                                                x = int.Parse(attribute.Value);
                                            }
                                            else if (attribute.Name == "y")
                                            {
                                                y = int.Parse(attribute.Value);
                                            }
                                            else if (attribute.Name == "index")
                                            {
                                                // Expects the enum member name, which is what Save
                                                // writes for terrainType.
                                                tileIndex = (MapTerrain)System.Enum.Parse(typeof(MapTerrain), attribute.Value);
                                            }
                                            else if (attribute.Name == "level")
                                            {
                                                level = int.Parse(attribute.Value);
                                            }
                                            else if (attribute.Name == "playergen")
                                            {
                                                playerGen = int.Parse(attribute.Value);
                                            }
                                            else if (attribute.Name == "npcgen")
                                            {
                                                npcGen = int.Parse(attribute.Value);
                                            }
                                            else if (attribute.Name == "enemygen")
                                            {
                                                enemyGen = int.Parse(attribute.Value);
                                            }
                                            else if (attribute.Name == "waypoint")
                                            {
                                                wayPointIndex = int.Parse(attribute.Value);
                                            }
                                        }
                                        // The file's "x" holds the row index and "y" the column
                                        // index, matching SetTileProperty's m_tileArray[x, y] and
                                        // the way Save writes them.
                                        SetTileProperty(x, y, tileIndex, level, playerGen, npcGen, enemyGen, wayPointIndex);
                                        break;
                                    }
                            }
                        }
                        break;
                    }

                case "OBJECT" :
                    {
                        foreach (XmlNode childNode in nodeChild.ChildNodes)
                        {
                            switch (childNode.Name)
                            {
                                case "OBJ":
                                    {
                                        Vector3 pos = new Vector3();
                                        int angle = 0;
                                        string name = string.Empty;

                                        foreach (XmlAttribute attribute in childNode.Attributes)
                                        {
                                            if (attribute.Name == "x")
                                            {
                                                pos.x = float.Parse(attribute.Value);
                                            }
                                            else if (attribute.Name == "y")
                                            {
                                                pos.y = float.Parse(attribute.Value);
                                            }
                                            else if (attribute.Name == "z")
                                            {
                                                pos.z = float.Parse(attribute.Value);
                                            }
                                            else if (attribute.Name == "name")
                                            {
                                                name = attribute.Value;
                                            }
                                            else if (attribute.Name == "angle")
                                            {
                                                // Angles are whole numbers. A zero angle skips the
                                                // rotation call.
                                                angle = int.Parse(attribute.Value);
                                            }
                                        }
                                        AddObject( name, pos, angle);
                                    }
                                    break;
                            }
                        }
                    }
                    break;

            }
        }

     
    }

    /// <summary>
    /// Needs a map name and an existing TextAsset with that name under Resources/GameData/Map,
    /// because the file is loaded before it is rewritten. Without either, nothing is saved.
    /// </summary>
    public void Save()
    {
        if (m_mapName.text == string.Empty)
        {
            return;
        }

        string fullPath = "GameData/Map/" + m_mapName.text;
        XmlDocument doc = new XmlDocument();
        doc.XmlResolver = null;
        TextAsset asset = Resources.Load(fullPath) as TextAsset;

        if (asset == null)
        {
            Debug.Log(string.Format("{0}.xml file is null!!", fullPath));
            return;
        }

        doc.LoadXml(asset.text);
        
        XmlNode rootNode = doc.SelectSingleNode("PROPERTY");
        // Clears the old contents, then adds BACKGROUND, GRID and OBJECT in the order LoadMap
        // needs, and fills GRID and OBJECT in the loop below.
        rootNode.RemoveAll();

        XmlElement element = doc.CreateElement("BACKGROUND");
        element.SetAttribute("Name", string.Format("{0}",m_backgroundName.text));
        // Position and scale are taken from the live transform. They are read back as they are on
        // load, so a refitted background is saved as refitted.
        element.SetAttribute("PosX", string.Format("{0}", m_background.gameObject.transform.position.x));
        element.SetAttribute("PosZ", string.Format("{0}", m_background.gameObject.transform.position.z));
        element.SetAttribute("SizeX", string.Format("{0}", m_background.gameObject.transform.localScale.x));
        element.SetAttribute("SizeZ", string.Format("{0}", m_background.gameObject.transform.localScale.z));
        rootNode.AppendChild(element);

        element = doc.CreateElement("GRID");
        rootNode.AppendChild(element);

        element = doc.CreateElement("OBJECT");
        rootNode.AppendChild(element);

        foreach (XmlNode propertyNode in rootNode.ChildNodes)
        {
            switch (propertyNode.Name)
            {
                case "GRID":
                {
                    propertyNode.RemoveAll();
                    // The game reads gen and way point numbers 0, 1, 2... in order, so numbers freed by
                    // a delete are closed up before they are written.
                    PackIndex(m_playerGen, (gen, i) => gen.genIndex = i);
                    PackIndex(m_npcGen, (gen, i) => gen.genIndex = i);
                    PackIndex(m_enemyGen, (gen, i) => gen.genIndex = i);
                    PackIndex(m_wayPoint, (point, i) => point.wayPointIndex = i);
                    element = doc.CreateElement("SIZE");
                    element.SetAttribute("x", string.Format("{0}", m_verticalNum));
                    element.SetAttribute("y", string.Format("{0}", m_horizontalNum));
                    propertyNode.AppendChild(element);

                    for(int y = 0; y < m_verticalNum; y++)
                    {
                        for(int x = 0; x < m_horizontalNum; x++)
                        {
                            BattleMapToolTile tile = m_tileArray[y, x];

                            element = doc.CreateElement("TILE");
                            element.SetAttribute("x", string.Format("{0}", y));
                            element.SetAttribute("y", string.Format("{0}", x));
                            element.SetAttribute("index", string.Format("{0}", tile.terrainType));
                            element.SetAttribute("level", string.Format("{0}", tile.GetLevel()));
                            
                            // Player Gen Object was Exit?
                            for (int i = 0; i < m_playerGen.Length; i++)
                            {
                                if (m_playerGen[i] == null)
                                    continue;

                                if(m_playerGen[i].parentTile != tile)
                                {
                                    continue;
                                }

                                element.SetAttribute("playergen", string.Format("{0}", i));
                            }
                            
                            // NPC Gen Object was Exit?
                            for (int i = 0; i < m_npcGen.Length; i++)
                            {
                                if (m_npcGen[i] == null)
                                    continue;

                                if (m_npcGen[i].parentTile != tile)
                                {
                                    continue;
                                }

                                element.SetAttribute("npcgen", string.Format("{0}", i));
                            }

                            // Enemy Gen Object was Exit?
                            for (int i = 0; i < m_enemyGen.Length; i++)
                            {
                                if (m_enemyGen[i] == null)
                                    continue;

                                if (m_enemyGen[i].parentTile != tile)
                                {
                                    continue;
                                }

                                element.SetAttribute("enemygen", string.Format("{0}", i));
                            }

                            // WayPoint was Exit?
                            for (int i = 0; i < m_wayPoint.Length; i++)
                            {
                                if (m_wayPoint[i] == null)
                                    continue;

                                if (m_wayPoint[i].parentTile != tile)
                                {
                                    continue;
                                }

                                element.SetAttribute("waypoint", string.Format("{0}", i));
                            }

                            // Every tile is written, even one with no markers and default terrain.
                            propertyNode.AppendChild(element);
                        }
                    }

                    break;
                  }


                case "OBJECT" :
                  {
                      propertyNode.RemoveAll();

                      
                      // Writes each prop's stored name, pos and angle. LoadMap passes these
                      // straight to AddObject(string, Vector3, int).
                      for (int i = 0; i < m_objectList.Count; i++)
                      {
                          element = doc.CreateElement("OBJ");
                          BattleMapToolObject obj = m_objectList[i];
                          element.SetAttribute("name", string.Format("{0}", obj.mapObjectName));

                          element.SetAttribute("x", string.Format("{0}", obj.pos.x));
                          element.SetAttribute("y", string.Format("{0}", obj.pos.y));
                          element.SetAttribute("z", string.Format("{0}", obj.pos.z));
                          element.SetAttribute("angle", string.Format("{0}", obj.angle));
                          propertyNode.AppendChild(element);
                      }
                                            
                      break;
                  }
            }
        }
        
        // Written under Assets/Resources with the .xml extension, so Resources.Load at the same
        // GameData/Map path can find it again.
        doc.Save("Assets/Resources/" + fullPath + ".xml");
           
    }

    // 빈 번호를 없애고 순서대로 다시 번호를 준다.
    void PackIndex<T>(T[] list, Action<T, int> setIndex) where T : class
    {
        int count = 0;
        for (int i = 0; i < list.Length; i++)
        {
            T obj = list[i];
            if (obj == null)
                continue;

            list[i] = null;
            list[count] = obj;
            setIndex(obj, count++);
        }
    }

    public BattleMapToolBasicObject GetClickbject() { return m_clickObject; }

    public void OpenTilePalette()
    {
        m_showTileLIst = !m_showTileLIst;
        m_tileListPanel.gameObject.SetActive(m_showTileLIst);
    }

    /// <summary>
    /// Clears the highlight of every palette button, then records the terrain that later tile
    /// clicks will paint.
    /// </summary>
    public void ChangeTile(MapTerrain terrainIndex)
    {
        for(int i = 0; i < m_tileListGrid.transform.childCount;i++)
        {
            TileListButton btn = m_tileListGrid.transform.GetChild(i).GetComponent<TileListButton>();
            btn.m_button.ShowSelect(false);
        }
        
        m_terrain = terrainIndex;
    }

    /// <summary>
    /// x is the row and y the column, as written by Save. The tile is painted and raised first, and
    /// the markers are then placed at the tile's object position. A level of 3 calls AddLevel
    /// twice, while 0 or 1 adds nothing. A slot number outside its array throws.
    /// </summary>
    public void SetTileProperty(int x, int y, MapTerrain terrainType, int level, int playerGen, int npcGen, int enemyGen, int wayPointIndex)
    {
        BattleMapToolTile tile = m_tileArray[x, y];
        tile.ChangeTile(terrainType);

        for(; level > 1; level--)
        {
            tile.AddLevel();
        }

        if (playerGen != -1 )
        {
            GameObject genObject = ResourceManager.Instance.ClonePrefab("GenObject");
            // Markers go under the tile container, so Reset's detach also removes them from it.
            genObject.transform.parent = Instance.m_tileListObject.transform;
            genObject.transform.position = tile.GetObjectPos();

            BattleMapToolGenObject genObjectCom = genObject.GetComponent<BattleMapToolGenObject>();
            genObjectCom.genIndex = playerGen;
            genObjectCom.teamIndex = TeamIndex.PLAYER;
            genObjectCom.parentTile = tile;

            m_playerGen[playerGen] = genObjectCom;
        }

        if (npcGen != -1)
        {
            GameObject genObject = ResourceManager.Instance.ClonePrefab("GenObject");
            genObject.transform.parent = Instance.m_tileListObject.transform;
            genObject.transform.position = tile.GetObjectPos();

            BattleMapToolGenObject genObjectCom = genObject.GetComponent<BattleMapToolGenObject>();
            genObjectCom.genIndex = npcGen;
            genObjectCom.teamIndex = TeamIndex.NPC;
            genObjectCom.parentTile = tile;
            m_npcGen[npcGen] = genObjectCom;
        }

        if (enemyGen != -1)
        {
            GameObject genObject = ResourceManager.Instance.ClonePrefab("GenObject");
            genObject.transform.parent = Instance.m_tileListObject.transform;
            genObject.transform.position = tile.GetObjectPos();

            BattleMapToolGenObject genObjectCom = genObject.GetComponent<BattleMapToolGenObject>();
            genObjectCom.genIndex = enemyGen;
            genObjectCom.teamIndex = TeamIndex.ENEMY;
            genObjectCom.parentTile = tile;
            m_enemyGen[enemyGen] = genObjectCom;
        }

        if (wayPointIndex != -1)
        {
            GameObject genObject = ResourceManager.Instance.ClonePrefab("WayPoint");
            genObject.transform.parent = Instance.m_tileListObject.transform;
            genObject.transform.position = tile.GetObjectPos();

            BattleMapToolWayPoint genObjectCom = genObject.GetComponent<BattleMapToolWayPoint>();
            genObjectCom.wayPointIndex = wayPointIndex;
            genObjectCom.parentTile = tile;
            m_wayPoint[wayPointIndex] = genObjectCom;
        }
    }

    /// <summary>
    /// Handles a click on a prop button. It closes the prop list and the tile popup, then places a
    /// copy of the named prefab at the selected tile's object position. Nothing is placed unless a
    /// tile is selected. The prop starts unrotated.
    /// </summary>
    public void AddObject(GameObject clickObject)
    {
        string name = clickObject.GetComponent<CustomButton>().m_text.m_text.text;
        m_objectListPanel.gameObject.SetActive(false);

        m_tilePopupMenu.Show(false);

        // Nothing is placed unless a tile is selected.
        BattleMapToolTile tile = m_clickObject as BattleMapToolTile;
        if (tile == null) return;

        GameObject baseObject = ResourceManager.Instance.ClonePrefab(name);
        baseObject.transform.position = tile.GetObjectPos();

        // The added component marks the clone as a map object, and the name stored on it is what
        // Save writes.
        BattleMapToolObject obj = baseObject.AddComponent<BattleMapToolObject>();
        obj.mapObjectName = name;
        m_objectList.Add(obj);
    }

    /// <summary>
    /// Used by LoadMap to recreate a saved prop at its exact position and angle, without needing a
    /// selected tile.
    /// </summary>
    public void AddObject(string fileName, Vector3 pos, int angle)
    {
        GameObject baseObject = ResourceManager.Instance.ClonePrefab(fileName);
        baseObject.transform.position = pos;
        BattleMapToolObject obj = baseObject.AddComponent<BattleMapToolObject>();
        
        if(angle != 0)
        {
            obj.RotateObject(angle);
        }

        obj.mapObjectName = fileName;
        m_objectList.Add(obj);
    }

    /// <summary>
    /// Appends a row at the far X edge and keeps the existing tiles.
    /// </summary>
    public void AddXLine()
    {
        // Grows the grid by one row. Existing tiles are moved by reference into the larger array,
        // so gens and way points keep pointing at them. The new row gets the palette terrain at
        // world X = old row count * tile size. For example, 3 rows at tile size 1.2 add a row at X
        // = 3.6. The background is not refitted.
        BattleMapToolTile[,] newTileArray = new BattleMapToolTile[m_verticalNum + 1, m_horizontalNum];

        for (int y = 0; y < m_verticalNum + 1; y++)
        {
            for (int x = 0; x < m_horizontalNum; x++)
            {
                if (y >= m_verticalNum)
                {
                    Vector3 pos = new Vector3();
                    pos.x = y * m_tileSize;
                    pos.z = x * m_tileSize;
                    pos.y = 0;
                    GameObject obj = ResourceManager.Instance.ClonePrefab("MapTile", pos);
                    obj.transform.parent = Instance.m_tileListObject.transform;

                    BattleMapToolTile tile = obj.GetComponent<BattleMapToolTile>();
                    tile.pos = pos;
                    tile.terrainType = m_terrain;
                    tile.AddTile();

                    newTileArray[y, x] = tile;
                }
                else
                {
                    newTileArray[y, x] = m_tileArray[y, x];
                }
            }
        }

        // The count is raised only after the copy, because the loop above uses the old count to
        // tell old tiles from new ones.
        m_verticalNum++;
        m_mapSizeLabel.text = string.Format("Size:{0} X {1}", m_verticalNum, m_horizontalNum);
        m_tileArray = null;
        m_tileArray = newTileArray;
        newTileArray = null;
    }

    /// <summary>
    /// The same as AddXLine, but it adds one column at the far Z edge. With 4 columns at tile size
    /// 1.2, the new column sits at Z = 4.8.
    /// </summary>
    public void AddYLine()
    {
        BattleMapToolTile[,] newTileArray = new BattleMapToolTile[m_verticalNum, m_horizontalNum + 1];

        for (int y = 0; y < m_verticalNum; y++)
        {
            for (int x = 0; x < m_horizontalNum + 1; x++)
            {
                if (x >= m_horizontalNum)
                {
                    Vector3 pos = new Vector3();
                    pos.x = y * m_tileSize;
                    pos.z = x * m_tileSize;
                    pos.y = 0;
                    GameObject obj = ResourceManager.Instance.ClonePrefab("MapTile", pos);
                    obj.transform.parent = Instance.m_tileListObject.transform;

                    BattleMapToolTile tile = obj.GetComponent<BattleMapToolTile>();
                    tile.pos = pos;
                    tile.terrainType = m_terrain;
                    tile.AddTile();

                    newTileArray[y, x] = tile;
                }
                else
                {
                    newTileArray[y, x] = m_tileArray[y, x];
                }
            }
        }

        m_horizontalNum++;
        m_mapSizeLabel.text = string.Format("Size:{0} X {1}", m_verticalNum, m_horizontalNum);
        m_tileArray = null;
        m_tileArray = newTileArray;
        newTileArray = null;
    }

    /// <summary>
    /// Puts a player gen on the selected tile, using the lowest free slot as its number. It does
    /// nothing when the selection is not a tile, when the tile already has a player gen, or when
    /// all 20 slots are taken.
    /// </summary>
    public void PlayerGen()
    {
        if (m_clickObject == null)
            return;

        if (m_clickObject.IsTile() == false)
            return;

        BattleMapToolTile tile = (BattleMapToolTile)m_clickObject;       
        // The map file keeps one gen of a kind on a tile, so a second one is not placed.
        if (Array.Exists(m_playerGen, gen => gen != null && gen.parentTile == tile))
            return;

        int tileIndex = 0;
        tileIndex = 0;
        // Stops at the first null slot. If the loop runs to the end, tileIndex equals the array
        // length, and the check below treats that as full.
        for (; tileIndex < m_playerGen.Length; tileIndex++)
        {
            if (m_playerGen[tileIndex] == null)
                break;
        }

        if (m_playerGen.Length <= tileIndex)
            return;

        GameObject genObject = ResourceManager.Instance.ClonePrefab("GenObject");
        genObject.transform.parent = Instance.m_tileListObject.transform;
        genObject.transform.position = tile.GetObjectPos();

        BattleMapToolGenObject genObjectCom = genObject.GetComponent<BattleMapToolGenObject>();
        genObjectCom.genIndex = tileIndex;
        genObjectCom.teamIndex = TeamIndex.PLAYER;
        genObjectCom.parentTile = tile;

        m_playerGen[tileIndex] = genObjectCom;

        m_tilePopupMenu.Show(false);
    }

    /// <summary>
    /// Same rule as PlayerGen for the NPC array: one per tile, lowest free slot, 40 slots. The only
    /// differences are the team and the array.
    /// </summary>
    public void NpcGen()
    {
        if (m_clickObject == null)
            return;

        if (m_clickObject.IsTile() == false)
            return;

        BattleMapToolTile tile = (BattleMapToolTile)m_clickObject;
        if (Array.Exists(m_npcGen, gen => gen != null && gen.parentTile == tile))
            return;

        int tileIndex = 0;
        tileIndex = 0;
        for (; tileIndex < m_npcGen.Length; tileIndex++)
        {
            if (m_npcGen[tileIndex] == null)
                break;
        }

        if (m_npcGen.Length <= tileIndex)
            return;

        GameObject genObject = ResourceManager.Instance.ClonePrefab("GenObject");
        genObject.transform.parent = Instance.m_tileListObject.transform;
        genObject.transform.position = tile.GetObjectPos();

        BattleMapToolGenObject genObjectCom = genObject.GetComponent<BattleMapToolGenObject>();
        genObjectCom.genIndex = tileIndex;
        genObjectCom.teamIndex = TeamIndex.NPC;
        genObjectCom.parentTile = tile;

        m_npcGen[tileIndex] = genObjectCom;

        m_tilePopupMenu.Show(false);

    }

    /// <summary>
    /// Same rule as PlayerGen for the enemy array, with 40 slots. The gen's team is set to ENEMY,
    /// which RemoveObject uses to free the right slot.
    /// </summary>
    public void EnemyGen()
    {
        if (m_clickObject == null)
            return;

        if (m_clickObject.IsTile() == false)
            return;

        BattleMapToolTile tile = (BattleMapToolTile)m_clickObject;  
        if (Array.Exists(m_enemyGen, gen => gen != null && gen.parentTile == tile))
            return;

        int tileIndex = 0;
        tileIndex = 0;
        for (; tileIndex < m_enemyGen.Length; tileIndex++)
        {
            if (m_enemyGen[tileIndex] == null)
                break;
        }

        if (m_enemyGen.Length <= tileIndex)
            return;

        GameObject genObject = ResourceManager.Instance.ClonePrefab("GenObject");
        genObject.transform.parent = Instance.m_tileListObject.transform;
        genObject.transform.position = tile.GetObjectPos();

        BattleMapToolGenObject genObjectCom = genObject.GetComponent<BattleMapToolGenObject>();
        genObjectCom.genIndex = tileIndex;
        genObjectCom.teamIndex = TeamIndex.ENEMY;
        genObjectCom.parentTile = tile;

        m_enemyGen[tileIndex] = genObjectCom;
        m_tilePopupMenu.Show(false);

    }

    /// <summary>
    /// Puts a way point on the selected tile from the WayPoint prefab. It follows the same rules as
    /// the gens: one per tile, lowest free of 40 slots, and nothing when full or when no tile is
    /// selected.
    /// </summary>
    public void WayPoint()
    {
        if (m_clickObject == null)
            return;

        if (m_clickObject.IsTile() == false)
            return;

        BattleMapToolTile tile = (BattleMapToolTile)m_clickObject;
        if (Array.Exists(m_wayPoint, point => point != null && point.parentTile == tile))
            return;

        int tileIndex = 0;
        tileIndex = 0;
        for (; tileIndex < m_wayPoint.Length; tileIndex++)
        {
            if (m_wayPoint[tileIndex] == null)
                break;
        }

        if (m_wayPoint.Length <= tileIndex)
            return;

        GameObject genObject = ResourceManager.Instance.ClonePrefab("WayPoint");
        genObject.transform.parent = Instance.m_tileListObject.transform;
        genObject.transform.position = tile.GetObjectPos();

        BattleMapToolWayPoint genObjectCom = genObject.GetComponent<BattleMapToolWayPoint>();
        genObjectCom.wayPointIndex = tileIndex;
        genObjectCom.parentTile = tile;

        m_wayPoint[tileIndex] = genObjectCom;
        m_tilePopupMenu.Show(false);

    }
}
