using System.Collections.Generic;

/// <summary>
/// The items a reward gives, in the order they were added.
/// </summary>
public class RewardAssets
{
    public List<MaterialData> _itemList = new List<MaterialData>();

    // 보상이 하나라도 있는가.
    public bool setting
    {
        get { return _itemList.Count > 0; }
    }

    public void Reset()
    {
        _itemList.Clear();
    }

    public void AddItem(int itemIndex, int num)
    {
        MaterialData data = new MaterialData();
        data._itemIndex = itemIndex;
        data._num = num;
        _itemList.Add(data);
    }

    // dest 가 src 와 같은 보상을 가진다.
    public static void Copy(RewardAssets dest, RewardAssets src)
    {
        dest.Reset();
        for (int i = 0; i < src._itemList.Count; ++i)
            dest.AddItem(src._itemList[i]._itemIndex, src._itemList[i]._num);
    }
}
