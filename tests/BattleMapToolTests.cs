/*
 * Drives the battle-map editor scene through the player's text commands: clicks on tiles and
 * markers in the world, clicks and typing on the UI, and keys. It then checks what the scene
 * shows, where objects stand and what the saved map file holds. xUnit makes a new instance per
 * test, so each test starts from a new BattleMapTool scene in the constructor. The helpers only
 * wrap command strings, so every step is one the host could send. Tiles are named
 * Tile{first}_{second} and stand 1.2 apart, the first index along x and the second along z, as the
 * position checks show.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;
using Xunit;

// The battle-map editor as the host drives it: world clicks on tiles and markers, UI clicks on its
// menus and popups, and the map file it saves into the test's working directory.
public class BattleMapToolTests : GameTest
{
    /// <summary>
    /// The file the editor's Save writes and Load reads for Map01, relative to the test's working
    /// directory; the round-trip test compares its bytes before and after.
    /// </summary>
    const string MapFile = "Assets/Resources/GameData/Map/Map01.xml";

    public BattleMapToolTests()
    {
        m_player.Start("BattleMapTool");
    }

    /// <summary>
    /// Runs the commands in order; each command's text output goes to TextWriter.Null and is
    /// dropped, so checks read state through Show, Find or Position instead.
    /// </summary>
    void Do(params string[] commands)
    {
        foreach (string command in commands)
            m_player.Command(command, TextWriter.Null);
    }

    // Two clicks on a tile open its popup, where the button is pressed.
    void OnTile(string tile, string button)
    {
        Do("click Tiles/" + tile, "click Tiles/" + tile, "click UI/TilePopup/" + button);
    }

    void NewMap(int rows, int columns)
    {
        // Rows go into SizeX and columns into SizeY: NewMap(1, 3) saves as SIZE x=1 y=3, and the
        // tiles run from Tile0_0 to Tile{rows-1}_{columns-1}.
        Do("type UI/Menu/SizeX " + rows, "type UI/Menu/SizeY " + columns, "click UI/Menu/New");
    }

    Vector3 Position(string path)
    {
        return m_player.Find(path).transform.position;
    }

    int Count(string path, string name)
    {
        // Counts direct children with exactly that name; markers are children of Tiles itself,
        // while blocks are children of their tile.
        return m_player.Find(path).transform.Cast<Transform>().Count(child => child.gameObject.name == name);
    }

    [Fact]
    public void NewMapShowsTheGridAndGrowsByARowAndAColumn()
    {
        // 3 by 4 gives 12 tiles, and Tile2_3 sits at (2 × 1.2, 0, 3 × 1.2) = (2.4, 0, 3.6).
        NewMap(3, 4);
        Assert.Equal("MapSize \"Size:3 X 4\"\n", m_player.Show("UI/Menu/MapSize"));
        Assert.Equal(12, m_player.Find("Tiles").transform.childCount);
        Assert.True(Position("Tiles/Tile2_3") == new Vector3(2.4f, 0f, 3.6f));

        // With Grass01 chosen on the palette, the added row and column make 4 by 5 = 20 tiles; the
        // new corner Tile3_4 at (3.6, 0, 4.8) takes the chosen terrain while Tile0_0 keeps None.
        Do("click UI/TilePalette/Grid/Grass01", "click UI/Menu/AddRow", "click UI/Menu/AddColumn");
        Assert.Equal("MapSize \"Size:4 X 5\"\n", m_player.Show("UI/Menu/MapSize"));
        Assert.Equal(20, m_player.Find("Tiles").transform.childCount);
        Assert.True(Position("Tiles/Tile3_4") == new Vector3(3.6f, 0f, 4.8f));
        Assert.Contains("[texture Grass01]", m_player.Show("Tiles/Tile3_4"));
        Assert.Contains("[texture None]", m_player.Show("Tiles/Tile0_0"));
    }

    [Fact]
    public void PaletteTerrainPaintsTilesAndTheTilePopupRaisesAndLowersLevels()
    {
        NewMap(2, 2);
        Do("click UI/TilePalette/Grid/Water01", "click Tiles/Tile0_1");
        Assert.Contains("[texture Water01]", m_player.Show("Tiles/Tile0_1"));
        // Exactly one palette line carries the selection mark: the terrain just picked.
        Assert.Single(m_player.Show("UI/TilePalette").Split('\n'), line => line.Contains("[Select]"));
        Assert.Contains("[Select]", m_player.Show("UI/TilePalette/Grid/Water01"));

        // The Palette button toggles the panel: one click takes it out of the whole scene, a
        // second brings it back.
        Do("click UI/Menu/Palette");
        Assert.DoesNotContain("TilePalette", m_player.Show(null));
        Do("click UI/Menu/Palette");
        Assert.Contains("TilePalette", m_player.Show(null));

        Assert.DoesNotContain("TilePopup", m_player.Show(null));
        // A new tile starts at level 1, as the saved tiles below show; this LevelUp makes it 2,
        // and the next two clicks take it to 3 and back to 2, which shows as two Block children.
        OnTile("Tile1_0", "LevelUp");
        Do("click UI/TilePopup/LevelUp", "click UI/TilePopup/LevelDown");
        Assert.Equal(2, Count("Tiles/Tile1_0", "Block"));
        // Two more LevelDown steps stop at one block: the level does not go below 1.
        Do("click UI/TilePopup/LevelDown", "click UI/TilePopup/LevelDown");
        Assert.Equal(1, Count("Tiles/Tile1_0", "Block"));
    }

    [Fact]
    public void GensAndWayPointsTakeTheLowestFreeNumberOnePerKindATile()
    {
        NewMap(2, 3);
        // The first three PlayerGen markers go on three tiles as numbers 0, 1 and 2; the fourth
        // request is on Tile0_0, which already has one, so no PLAYERGen3 appears.
        OnTile("Tile0_0", "PlayerGen");
        OnTile("Tile0_1", "PlayerGen");
        OnTile("Tile0_2", "PlayerGen");
        OnTile("Tile0_0", "PlayerGen");
        Assert.Equal(3, Count("Tiles", "PLAYERGen0") + Count("Tiles", "PLAYERGen1") + Count("Tiles", "PLAYERGen2"));
        Assert.Equal(0, Count("Tiles", "PLAYERGen3"));

        // Deleting number 0 frees it, and the next gen, on Tile1_0, takes 0 again, standing 0.3
        // above that tile at (1.2, 0.3, 0).
        Do("click Tiles/PLAYERGen0", "key Delete");
        OnTile("Tile1_0", "PlayerGen");
        Assert.True(Position("Tiles/PLAYERGen0") == new Vector3(1.2f, 0.3f, 0f));

        // A tile takes one marker of each kind, so the NPC, enemy and way point markers share
        // Tile1_1; removing WayPoint0 through the popup leaves WayPoint1 as it was, and the
        // numbers are closed up only in the saved file.
        OnTile("Tile1_1", "NpcGen");
        OnTile("Tile1_1", "EnemyGen");
        OnTile("Tile1_1", "WayPoint");
        OnTile("Tile1_2", "WayPoint");
        Do("click Tiles/WayPoint0", "click Tiles/WayPoint0", "click UI/ObjectPopup/Remove");
        string tiles = m_player.Show("Tiles");
        Assert.Contains("NPCGen0", tiles);
        Assert.Contains("ENEMYGen0", tiles);
        Assert.DoesNotContain("WayPoint0", tiles);
        Assert.Contains("WayPoint1", tiles);
    }

    [Fact]
    public void MapObjectsAreAddedOnTheSelectedTileRotatedAndDeleted()
    {
        NewMap(2, 2);
        OnTile("Tile1_1", "Objects");
        // The second button of the object list places Tree01 on the selected Tile1_1 at (1.2, 0.3,
        // 1.2) and closes the list.
        Do("click UI/ObjectList/Grid/CustomButton(Clone)#2");
        Assert.True(Position("Tree01(Clone)") == new Vector3(1.2f, 0.3f, 1.2f));
        Assert.DoesNotContain("ObjectList", m_player.Show(null));

        // Two clicks on the object open its popup; Rotate turns it so that its right axis points
        // up, and Delete removes the selected object.
        Do("click Tree01(Clone)", "click Tree01(Clone)", "click UI/ObjectPopup/Rotate");
        Assert.True(m_player.Find("Tree01(Clone)").transform.rotation * Vector3.right == Vector3.up);
        Do("key Delete");
        Assert.DoesNotContain("Tree01", m_player.Show(null));

        // With a gen selected instead of a tile, the list places nothing.
        OnTile("Tile0_0", "PlayerGen");
        OnTile("Tile0_1", "Objects");
        // The first list button would place Rock01; the log is checked so that the refusal is not
        // an error.
        Do("click Tiles/PLAYERGen0", "click UI/ObjectList/Grid/CustomButton(Clone)#1");
        Assert.DoesNotContain("Rock01", m_player.Show(null));
        Assert.DoesNotContain("exception", Log);
    }

    [Fact]
    public void ABackgroundTextureIsFittedToTheGridAndNamed()
    {
        NewMap(4, 5);
        // The wait lets the picked texture load before its name and fit are read.
        Do("pick Background Textures/Map/Map01", "wait 1");
        Assert.Equal("BackgroundName \"Map01\"\n", m_player.Show("UI/Menu/BackgroundName"));
        Assert.True(m_player.Find("Background").transform.localScale == new Vector3(14.4f, 0f, 12f));
        Assert.True(Position("Background") == new Vector3(1.8f, -0.01f, 1.8f));

        // A 240 x 200 picture kept elsewhere is fitted as it is: 6 x 5 blocks of 40 pixels.
        Directory.CreateDirectory("Assets/Resources/Textures/Other");
        // The file holds only a PNG header's first 24 bytes: width and height are big-endian words
        // at bytes 16 to 19 and 20 to 23, so bytes 19 and 23 give 240 and 200.
        byte[] png = new byte[24];
        png[19] = 240;
        png[23] = 200;
        File.WriteAllBytes("Assets/Resources/Textures/Other/Small.png", png);
        Do("pick Background Textures/Other/Small", "wait 1");
        Assert.Equal("Background [texture Small]\n", m_player.Show("Background"));
        // 240 / 40 = 6 blocks × 1.2 = 7.2 on x, and 200 / 40 = 5 blocks × 1.2 = 6 on z.
        Assert.True(m_player.Find("Background").transform.localScale == new Vector3(7.2f, 0f, 6f));
    }

    [Fact]
    public void LoadRebuildsTheShippedMapAndSavingAgainGivesTheSameFile()
    {
        // The shipped bytes are read first so that the save at the end can be compared with them
        // byte for byte.
        byte[] shipped = File.ReadAllBytes(MapFile);
        Do("click UI/Menu/Load", "click UI/LoadPanel/Grid/Map01");
        Assert.DoesNotContain("LoadPanel", m_player.Show(null));
        Assert.Equal("MapName \"Map01\"\n", m_player.Show("UI/Menu/MapName"));
        Assert.Equal("MapSize \"Size:6 X 8\"\n", m_player.Show("UI/Menu/MapSize"));
        Assert.Contains("[texture Map01]", m_player.Show("Background"));
        Assert.Equal(3, Count("Tiles/Tile2_4", "Block"));
        Assert.Contains("[texture Water01]", m_player.Show("Tiles/Tile5_7"));
        foreach (string marker in new[] { "PLAYERGen3", "NPCGen0", "ENEMYGen2", "WayPoint3" })
            Assert.Equal(1, Count("Tiles", marker));
        // (0, 0.3, 8.4) is Tile0_7, the last column of the 6 by 8 map, since 8.4 / 1.2 = 7.
        Assert.True(Position("Tree01(Clone)") == new Vector3(0f, 0.3f, 8.4f));
        Assert.True(m_player.Find("Rock01(Clone)").transform.rotation * Vector3.right == Vector3.up);

        Do("click UI/Menu/Save");
        Assert.Equal(shipped, File.ReadAllBytes(MapFile));
    }

    [Fact]
    public void SaveWritesEveryTileAndClosesUpTheNumbersADeleteFreed()
    {
        // Map01 is loaded first, so its background outlives the new map and is saved under the
        // name Map01, while its objects do not.
        Do("click UI/Menu/Load", "click UI/LoadPanel/Grid/Map01");
        NewMap(1, 3);
        OnTile("Tile0_0", "WayPoint");
        OnTile("Tile0_1", "WayPoint");
        OnTile("Tile0_2", "WayPoint");
        OnTile("Tile0_1", "PlayerGen");
        // Way points 0, 1 and 2 stood on the three tiles; deleting 0 and saving writes the
        // remaining ones as 0 on Tile0_1 and 1 on Tile0_2.
        Do("click Tiles/WayPoint0", "key Delete", "click UI/Menu/Save");

        XElement map = XElement.Load(MapFile);
        Assert.Equal("<SIZE x=\"1\" y=\"3\" />", map.Element("GRID").Element("SIZE").ToString());
        string[] tiles = map.Element("GRID").Elements("TILE").Select(tile => tile.ToString()).ToArray();
        Assert.Equal(new[]
        {
            "<TILE x=\"0\" y=\"0\" index=\"None\" level=\"1\" />",
            "<TILE x=\"0\" y=\"1\" index=\"None\" level=\"1\" playergen=\"0\" waypoint=\"0\" />",
            "<TILE x=\"0\" y=\"2\" index=\"None\" level=\"1\" waypoint=\"1\" />",
        }, tiles);
        // The OBJECT section is written even when it is empty, or this line would fail on a null
        // element.
        Assert.Empty(map.Element("OBJECT").Elements());
        Assert.Equal("Map01", (string)map.Element("BACKGROUND").Attribute("Name"));
    }

    [Fact]
    public void LoadAndNewCloseThePopupsOfTheDroppedSelection()
    {
        // The second Load replaces the map while the tree's popup is open, and that popup must
        // close with the dropped selection; NewMap does the same for a tile popup.
        Do("click UI/Menu/Load", "click UI/LoadPanel/Grid/Map01", "click Tree01(Clone)", "click Tree01(Clone)",
            "click UI/Menu/Load", "click UI/LoadPanel/Grid/Stage1_1");
        Assert.DoesNotContain("ObjectPopup", m_player.Show(null));

        OnTile("Tile0_0", "LevelUp");
        NewMap(2, 2);
        Assert.DoesNotContain("TilePopup", m_player.Show(null));
    }
}
