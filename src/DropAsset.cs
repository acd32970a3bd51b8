using System.Collections.Generic;

/// <summary>
/// What a stage may drop: gold, soul, the chance of an item and the chance of each drop group.
/// </summary>
public class DropAsset
{
    public float _gold;
    public float _soul;
    public float _chance;
    public Dictionary<ItemDropType, float> _dropTable = new Dictionary<ItemDropType, float>();

    public void Reset()
    {
        _gold = 0f;
        _soul = 0f;
        _chance = 0f;
        _dropTable.Clear();
    }

    public static void Copy(DropAsset dest, DropAsset src)
    {
        dest._gold = src._gold;
        dest._soul = src._soul;
        dest._chance = src._chance;
        dest._dropTable = new Dictionary<ItemDropType, float>(src._dropTable);
    }
}
