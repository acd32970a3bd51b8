/// <summary>
/// An item and how many of it.
/// </summary>
public class MaterialData
{
    public int _itemIndex;
    public int _num;
}
