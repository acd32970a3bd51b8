using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The inventory: one entry a held item, in item order (the default lineup).
/// </summary>
public class InvenPanel : GuiPanel
{
	public UIGrid m_invenGrid;

	public void OpenPanel()
	{
		ShowPanel();

		Util.RemoveGridChild(m_invenGrid);
		List<int> invenList = UserInfo.Instance.invenData.LoadInvenList();
		invenList.Sort();
		for(int i = 0; i < invenList.Count; ++i)
		{
			GameObject obj = ResourceManager.Instance.ClonePrefab("InvenList");
			obj.name = ScriptManager.Instance.GetItemScript(invenList[i])._itemIndexName;
			obj.GetComponent<InvenList>().SetItem(invenList[i], UserInfo.Instance.invenData.GetItemNum(invenList[i]));
			Util.AddGridChild(obj, m_invenGrid);
		}
		LineupDefaultItem();
	}

	// 기본 순서로 늘어 놓는다. 목록은 이 순서로만 만들어진다.
	public void LineupDefaultItem()
	{
		m_invenGrid.repositionNow = true;
	}
}
