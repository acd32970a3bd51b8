/*
 * Quest step that schedules unit spawns. ParseAction builds a GenInfo from each TurnGen or
 * UnlimitGen child, and all of them share the node's Frame value. Spawns at frame 0 in Phase1 go
 * straight to GenManager during parsing; the others are held in two local lists. StartAction, and
 * after it UpdateFrame, call CheckFrame until the battle's total turn reaches the start frame. The
 * lists are then handed to GenManager and emptied, and the step completes once GenManager reports
 * it is no longer active.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

public class GenAction : QuestAction
{
	/// <summary>
	/// Pairs a held spawn with the event message its UnlimitGen entry named as its start condition.
	/// </summary>
	public class unlimitGenInfo
	{
		public GenInfo			_info;
		public ActionEventMessage	_msg;
	}

	private List<GenInfo> m_genList = new List<GenInfo>();
	private List<unlimitGenInfo> m_unlimitGenList = new List<unlimitGenInfo>();
    /// <summary>
    /// Turn at which held spawns are released, compared against BattleScene.totalTurn.
    /// </summary>
    private int m_starFrame = 0;
	/// <summary>
	/// False until the held spawns have been handed to GenManager; this is also the value
	/// IsStopProcessByQuest returns.
	/// </summary>
	private bool m_SettingComplete;

    public GenAction()
    {
    }

    public override void ParseAction(XmlNode node, QuestParent questBase, string phaseName)
    {
        int frame = 0;

        foreach (XmlAttribute attribute in node.Attributes)
        {
            switch (attribute.Name)
            {
                case "Frame":
                    frame = int.Parse(attribute.Value);
                    break;

                default:
                    Debug.Log(string.Format("Invalid Parse Gen attribute! {0}", attribute.Name));
                    break;
            }
        }

        foreach (XmlNode childNode in node.ChildNodes)
        {
            GenInfo genInfo         = new GenInfo();
            // Every child gets the same start frame, taken from the parent node's Frame attribute
            // read in the loop above.
            genInfo._startFrame     = frame;

			// Stays None for entries that have no ActionEventMessage attribute.
			ActionEventMessage	startCondition = ActionEventMessage.None;

            foreach (XmlAttribute attribute in childNode.Attributes)
            {
                switch (attribute.Name)
                {
                    case "UnitIndex":
                        genInfo._unitIndex = Util.ChangeFromUnitNameToUnitIndex(attribute.Value);
                        break;

					case "GenType1":
						genInfo._unitcategory1 = (UnitCategory1)(System.Enum.Parse(typeof(UnitCategory1), attribute.Value));
						break;

					case "GenType2":
						genInfo._unitcategory2 = (UnitCategory1)(System.Enum.Parse(typeof(UnitCategory1), attribute.Value));
						break;

					case "GenType3":
						genInfo._unitcategory3 = (UnitCategory1)(System.Enum.Parse(typeof(UnitCategory1), attribute.Value));
						break;

                    case "TeamIndex":
                        genInfo._teamIndex = (TeamIndex)(System.Enum.Parse(typeof(TeamIndex), attribute.Value));
                        break;

                    case "Auto":
                        genInfo._auto = bool.Parse(attribute.Value);
                        break;

                    case "Level":
						genInfo._level = int.Parse(attribute.Value);
                        break;

                    case "Grade":
                        genInfo._grade = int.Parse(attribute.Value);
                        break;

                    case "NextFrame":
                        genInfo._nextFrame = int.Parse(attribute.Value);
                        break;

					case "GenIndex":
						genInfo._genIndex = int.Parse(attribute.Value);
						break;

					case "AIIndex":
						genInfo._aiKind = (AiType)(System.Enum.Parse(typeof(AiType), attribute.Value));
						break;

					case "ActionEventMessage":
						startCondition = (ActionEventMessage)(System.Enum.Parse(typeof(ActionEventMessage), attribute.Value));
						break;
					
					default:
                        Debug.Log(string.Format("Invalid Parse Gen Error! {0}", attribute.Name));
                        break;
                }
            }

            // Any non-player team is forced to automatic control, overriding an Auto attribute of
            // false.
            if (genInfo._teamIndex != TeamIndex.PLAYER)
            {
                genInfo._auto = true;
            }

			switch (childNode.Name)
			{
				case "TurnGen":
					// Spawns that start at frame 0 in Phase1 are registered during parsing, before
					// StartAction runs; every other combination waits in this action's lists.
					if(frame == 0 && phaseName == "Phase1")
						GenManager.Instance.AddGenByTurn(genInfo);
					else
						AddGenByTurn(genInfo);
					break;

				case "UnlimitGen":
					if(frame == 0 && phaseName == "Phase1")
						GenManager.Instance.AddGenByUnlimit(genInfo, startCondition);
					else
						AddGenByUnlimit(genInfo, startCondition);
					break;

				default:
					// An unknown child name is logged, and the GenInfo parsed for it is discarded.
					Debug.Log(string.Format("Invalid GenAction={0}", childNode.Name));
					break;
			}
        }

        SetStartFrame(frame);
    }

	public override void UpdateFrame()
	{
		if(m_SettingComplete == false)
		{
			CheckFrame();
			return;
		}

		// After the hand-over, the step stays active until GenManager stops reporting itself
		// active.
		if(GenManager.Instance.IsActiveGenManager() == false)
		{
			CompleteAction();
		}
	}

	public override void StartAction()
	{
		m_SettingComplete	= false;
		// Called at once, so a start frame that has already been reached is handled without
		// waiting for the next frame.
		CheckFrame();
	}

	private void CheckFrame()
	{
		if(m_SettingComplete == true)
			return;
		
		// Example: with Frame 3, turns 0 to 2 keep the lists held, and turn 3 or any later turn
		// releases them.
		if(m_starFrame <= BattleScene.Instance.totalTurn)
		{
			for(int i = 0; i < m_genList.Count; ++i)
			{
				GenManager.Instance.AddGenByTurn(m_genList[i]);
			}

			// The list is cleared after the hand-over, so a later StartAction finds it empty and
			// does not register the same spawns again.
			m_genList.Clear();

			for(int i = 0; i < m_unlimitGenList.Count; ++i)
			{
				GenManager.Instance.AddGenByUnlimit(m_unlimitGenList[i]._info, m_unlimitGenList[i]._msg);
			}

			m_unlimitGenList.Clear();
			
			m_SettingComplete = true;
		}
	}

    public void SetStartFrame(int frame)
    {
        m_starFrame = frame;
    }

	public void AddGenByTurn(GenInfo genInfo)
	{
		m_genList.Add(genInfo);
	}

	public void AddGenByUnlimit(GenInfo genInfo, ActionEventMessage msg)
	{
		unlimitGenInfo info = new unlimitGenInfo();
		info._info	= genInfo;
		info._msg	= msg;
		m_unlimitGenList.Add(info);
	}

	public override bool IsStopProcessByQuest()
	{
		return m_SettingComplete;
	}
}
