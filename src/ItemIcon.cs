using UnityEngine;

/// <summary>
/// One item with a count, such as the gold and soul a rune composite costs. The lack mark shows
/// when the player has less than the count.
/// </summary>
public class ItemIcon : MonoBehaviour
{
    public UISprite m_iconSprite;
    public CustomLabel m_numLabel;
    // 모자랄 때 켜지는 표시.
    public GameObject m_lackMark;

    public int _itemIndex
    {
        get; set;
    }

    public int _itemNum
    {
        get; set;
    }

    // 누르는 기능이 없는 아이콘은 clickIcon 이 null 이다. 연구소의 아이콘은 모두 그렇다.
    public void SetIcon(int itemIndex, int num, ClickItemIcon clickIcon)
    {
        _itemIndex = itemIndex;
        m_iconSprite.spriteName = ScriptManager.Instance.GetItemScript(itemIndex)._icon;
        SetNum(num);
    }

    public void SetNum(int num)
    {
        _itemNum = num;
        m_numLabel.SetText(num.ToString());
    }

    public void LackAsset(bool lack)
    {
        m_lackMark.SetActive(lack);
    }
}
