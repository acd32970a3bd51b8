/// <summary>
/// A way point of the battle map: its tile and its number on the patrol loop.
/// </summary>
public class WayPointInfo
{
	public Tile _Tile;
	public int _wayPointIndex;
}
