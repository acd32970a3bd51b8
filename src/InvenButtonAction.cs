/*
 * Quest step that guides the player to one inventory item. StartAction lines up the inventory,
 * finds the entry holding the configured item, puts a click effect on its select button and turns
 * on click blocking for that button. A matching ClickButton message sets a flag, and the next
 * UpdateFrame turns off click blocking, releases the effect and completes. If no entry holds the
 * item, the step completes straight away.
 */
using UnityEngine;
using System.Xml;

public class InvenButtonAction : QuestAction
{
    private bool m_complete;
    /// <summary>
    /// Set by the matching click, so the cleanup happens in UpdateFrame on a later frame rather
    /// than inside the message handler.
    /// </summary>
    private bool m_end;
    private ClickButtonEffect m_effect;
	private int m_itemIndex;
	private string m_buttonIndex;
	private int m_arrayIndex;

    public InvenButtonAction()
    {
    }

    public override void ParseAction(XmlNode node, QuestParent questBase, string phaseName)
    {
        int itemIndex = 0;

        foreach (XmlAttribute attribute in node.Attributes)
        {
            switch (attribute.Name)
            {
                case "ItemIndex":
                    itemIndex = Util.ChangeFromItemNameToItemIndex(attribute.Value);
                    break;

                default:
                    Debug.Log(string.Format("Invalid Parse Button Error! {0}", attribute.Name));
                    break;
            }
        }

        AddClick(itemIndex);
    }

    public override void UpdateFrame()
    {
		if(m_end == false) return;

		UIControllManager.Instance.BlockClick(false, string.Empty);
        m_effect.Release();
        CompleteAction();
    }

	public override void StartAction()
	{
        m_complete  = false;
		m_end		= false;
		// Cleared so that a null button name after the search means the item was not found.
		m_buttonIndex	= null;

        // The grid is lined up before the search, which walks its children in order and stops at
        // the first entry holding the item.
        TownScene.Instance.m_invenPanel.LineupDefaultItem();

		for(int i = 0; i < TownScene.Instance.m_invenPanel.m_invenGrid.transform.childCount; ++i)
		{
			InvenList itemList	= TownScene.Instance.m_invenPanel.m_invenGrid.transform.GetChild(i).GetComponent<InvenList>();
            if (itemList._itemIndex != m_itemIndex) continue;

			m_buttonIndex		= itemList.m_selectButton.m_buttonIndex;
			m_arrayIndex		= itemList.m_selectButton.m_sameButtonArrayIndex;
            break;
		}

        if (m_buttonIndex == null)
        {
            CompleteAction();
        }
        else
        {
            GameObject effectObject  = ResourceManager.Instance.ClonePrefab("ClickButtonEffect");
            m_effect = effectObject.GetComponent<ClickButtonEffect>();
            m_effect.SetButton(m_buttonIndex, m_arrayIndex);

            // Click blocking is switched on here with this button's name and switched off with an
            // empty name in UpdateFrame.
            UIControllManager.Instance.BlockClick(true, m_buttonIndex);

            // When an AutoTestManager instance exists, the button's click message is sent
            // immediately instead of waiting for a user click.
            if (AutoTestManager.Instance != null)
            {
                UIControllManager.Instance.GetCustomButton(m_buttonIndex, m_arrayIndex).ClickButtonMsg(m_buttonIndex);
            }
        }
	}

    public override void OccurEventActionMessage(ActionEventMessage msg, params object[] paramList)
    {
        if (msg != ActionEventMessage.ClickButton)
        {
            return;
        }

        if (m_complete) return;

        // ClickButton messages carry the button name at position 0 and the array index at position
        // 1; other types there would throw InvalidCastException.
        string buttonIndex  = (string)paramList[0];
        int arrayIndex      = (int)paramList[1];

        if (buttonIndex != m_buttonIndex) return;
        // A target array index of 0 accepts any button with the name; otherwise the array index
        // must also match. Example: target index 2 ignores a click with index 1.
        if (m_arrayIndex != 0)
        {
            if (arrayIndex != m_arrayIndex) return;
        }

		m_end = true;
    }

    public override string GetDetailExplain()
    {
		// Reports the item index number, not the button name.
		return string.Format("Button {0}을 누르기를 기다리고 있습니다.", m_itemIndex);
    }

    public void AddClick(int itemIndex)
    {
		m_itemIndex	= itemIndex;
    }
}
