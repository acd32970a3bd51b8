/*
 * Quest step that makes the player tap one board tile. StartAction limits clickable tiles to the
 * target and puts a click effect on it. A ClickTile message with matching coordinates lifts that
 * limit and sets a flag, and the next UpdateFrame releases the effect and completes.
 * IsStopProcessByQuest returns false for this step.
 */
using UnityEngine;
using System.Xml;

public class MoveTileAction : QuestAction
{
    private Tile m_targetTile;
	/// <summary>
	/// Both coordinates are -1 until parsed; a missing attribute keeps -1, which is passed to
	/// TileManager.GetTile as is.
	/// </summary>
	private int m_verticalIndex = -1;
	private int m_horizontalIndex = -1;
    private bool m_end;
    private ClickButtonEffect m_effect;

    public MoveTileAction()
    {
    }

    public override void ParseAction(XmlNode node, QuestParent questBase, string phaseName)
    {
        int verticalIndex   = -1;
        int horizontalIndex = -1;

        foreach (XmlAttribute attribute in node.Attributes)
        {
            switch (attribute.Name)
            {
                case "VerticalIndex":
                    verticalIndex   = int.Parse(attribute.Value);
                    break;

                case "HorizontalIndex":
                    horizontalIndex = int.Parse(attribute.Value);
                    break;

                default:
                    Debug.Log(string.Format("Invalid Parse MoveTile Error! {0}", attribute.Name));
                    break;
            }
        }

        AddTileIndex(verticalIndex, horizontalIndex);
    }

    public override void UpdateFrame()
    {
		if(m_end == false) return;

        m_effect.Release();
        CompleteAction();
    }

	public override void StartAction()
	{
        m_targetTile = TileManager.Instance.GetTile(m_verticalIndex, m_horizontalIndex);
        // Only this tile is accepted as a click target until a matching click sets the field back
        // to null.
        BattleScene.Instance.m_inputManager.enableClickTile = m_targetTile;

        GameObject effectObject = ResourceManager.Instance.ClonePrefab("ClickButtonEffect");
        m_effect = effectObject.GetComponent<ClickButtonEffect>();
        m_effect.SetButton(m_targetTile);
	}

    public override void OccurEventActionMessage(ActionEventMessage msg, params object[] paramList)
    {
        if (msg != ActionEventMessage.ClickTile)
        {
            return;
        }

        // ClickTile messages carry the vertical index at position 0 and the horizontal index at
        // position 1, both as boxed ints.
        int verticalIndex   = (int)paramList[0];
        int horizontalIndex = (int)paramList[1];

        // Both indices must match; example: a target of (2, 3) ignores a click on (2, 4).
        if (verticalIndex != m_verticalIndex)
        {
            return;
        }

        if (horizontalIndex != m_horizontalIndex)
        {
            return;
        }

        BattleScene.Instance.m_inputManager.enableClickTile = null;
       
        // Releasing the effect and completing are left to UpdateFrame on a later frame.
        m_end = true;
    }

    public override string GetDetailExplain()
    {
		return string.Format("{0}, {1} Tile을 누르기를 기다리고 있습니다.", m_verticalIndex, m_horizontalIndex);
    }

    public void AddTileIndex(int verticalIndex, int horizontalIndex)
    {
        m_verticalIndex = verticalIndex;
        m_horizontalIndex = horizontalIndex;
    }

    public override bool IsStopProcessByQuest()
    {
        return false;
    }
}
