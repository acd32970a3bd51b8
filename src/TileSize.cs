/// <summary>
/// A tile area: its x and z extent and its shape.
/// </summary>
public struct TileSize
{
    public int x;
    public int z;
    public TileSizeIndex sizeIndex;

    public void Reset()
    {
        x = 0;
        z = 0;
        sizeIndex = TileSizeIndex.Rhomboidal;
    }

    public int GetLongestSize()
    {
        return x > z ? x : z;
    }
}
