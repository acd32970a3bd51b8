using UnityEngine;

/// <summary>
/// One item of the inventory list: its name and count on its select button.
/// </summary>
public class InvenList : MonoBehaviour
{
	public int _itemIndex;
	public SelectCustomButton m_selectButton;

	public void SetItem(int itemIndex, int num)
	{
		_itemIndex = itemIndex;
		m_selectButton.m_text.SetText(string.Format("{0} {1}", ScriptManager.Instance.GetItemScript(itemIndex)._itemName, num));
	}
}
