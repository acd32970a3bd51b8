/*
 * Runs one quest as named phases, each an ordered list of actions, plus a list of start
 * conditions. Before StartQuest, frame updates and event messages go to the conditions. After it,
 * they go only to the current action. Each finished action advances to the next until the phase
 * runs out and the quest is marked complete. Phases are filled by AddQuestAction during parsing,
 * and StartQuest always begins at the phase named Phase1.
 */
using System.Collections.Generic;
using UnityEngine;

public class QuestParent  
{
	public QuestParent()
	{
		
	}

	public void Init(string questName, string indexName)
	{
		m_questName = questName;
		m_questIndexName = indexName;
	}

	public virtual void UpdateFrame()
	{
		if( completeQuest ) return;

		if( !IsStart() )
		{
			for( int i = 0; i < m_activeConditionList.Count; ++i )
			{
				m_activeConditionList[i].UpdateFrame();
			}
		}
		else
		{
			m_currAction.UpdateFrame();
		}

	}

	/// <summary>
	/// Actions keep the order in which they were added, which is the order they run in within their
	/// phase.
	/// </summary>
	public virtual void AddQuestAction(string phaseName, QuestAction questAction)
	{
		List<QuestAction> list = null;
		if( !m_phaseList.ContainsKey(phaseName) )
		{
			list = new List<QuestAction>();
			m_phaseList.Add(phaseName, list);
		}
		else
		{
			list = m_phaseList[phaseName];
		}

		list.Add(questAction);
	}

	/// <summary>
	/// Resets every action of the phase being left, then starts the first action of the new one.
	/// The named phase must exist and hold at least one action, or the lookups throw.
	/// </summary>
	public void ChangePhase(string phaseName)
	{
		for( int i = 0; i < m_actionList.Count; ++i )
		{
			m_actionList[i].Reset();
		}
		
		if(!m_phaseList.ContainsKey(phaseName))
		{
			UnityEngine.Debug.Log( string.Format("pahse Name Invalid={0}",phaseName) );
			foreach(var d in m_phaseList)
			{
				UnityEngine.Debug.Log( d.Key );
			}
		}
		m_eventIndex = 0;
		m_actionList = m_phaseList[phaseName];
		m_currAction = m_actionList[m_eventIndex];
		m_currAction.StartAction();
	}


	public void StartQuest()
	{
		m_start = true;
		ChangePhase("Phase1");
	}

	/// <summary>
	/// Moving past the last action marks the quest complete, after which UpdateFrame and messages
	/// are ignored. For example, with three actions, the third call raises the index to 3 and sets
	/// completeQuest.
	/// </summary>
	public virtual void CompleteAction()
	{
		m_eventIndex++;
		if( m_eventIndex >= m_actionList.Count )
		{
			completeQuest = true;
			return ;
		}

		m_currAction = m_actionList[m_eventIndex];
		m_currAction.StartAction();
	}

	public bool IsStart()
	{
		if( m_start == false )
			return false;
	
		return true;
	}

	public void AddActiveCondition(ActiveCondition condition)
	{
		m_activeConditionList.Add(condition);
	}

	/// <summary>
	/// Every condition must hold, so a quest with no conditions is satisfied at once.
	/// </summary>
	public bool IsSatisFyCondition()
	{
		for( int i = 0; i < m_activeConditionList.Count; ++i )
		{
			if( m_activeConditionList[i].IsSatisfyCondition() == false)
				return false;
		}
		return true;
	}

	public bool CheckSatisFyConditionYet()
	{
		for( int i = 0; i < m_activeConditionList.Count; ++i )
		{
			if( m_activeConditionList[i].CheckSatisfyConditionYet() == false)
				return false;
		}

		return true;
	}

	public void OccurEventActionMessage(ActionEventMessage msg, params object [] paramList)
	{
		if( completeQuest ) return;
		if( !m_start )
		{
			for( int i = 0; i < m_activeConditionList.Count; ++i )
				m_activeConditionList[i].OccurEventActionMessage( msg, paramList);
		}
		else
		{
			m_currAction.OccurEventActionMessage(msg, paramList);
		}
	}

	// 전투의 턴 진행을 지금 액션이 막고 있는가. 시작 전이나 끝난 뒤에는 막지 않는다.
	public bool IsStopProcessByQuest()
	{
		if( !m_start || completeQuest ) return false;
		return m_currAction.IsStopProcessByQuest();
	}

	public bool IsEnableButtonClick()
	{
		// False until an action has been set as current.
		if(null == m_currAction) return false;
		return m_currAction.IsEnableButtonClick();
	}



	/// <summary>
	/// Rewinds to the first action of Phase1 without starting it, then shows a failure message.
	/// Because m_start turns false, the quest goes back to checking its start conditions.
	/// </summary>
	public void SetQuestFail()
	{
		for( int i = 0; i < m_actionList.Count; ++i )
		{
			m_actionList[i].Reset();
		}

		m_start = false;
		m_eventIndex = 0;
		m_actionList = m_phaseList["Phase1"];
		m_currAction = m_actionList[m_eventIndex];

		ResourceManager.Instance.OpenMessageBoxArgumentByTextScript("QuestFail", questName);
	}

	public bool failQuest{ get; set; }
	public bool completeQuest{ get; set; }
	public string questIndexName
	{
		get{ return m_questIndexName; }
	}
	
	public string questName
	{
		get{ return m_questName; }
	}
	protected string m_questName;
	protected string m_questIndexName;
	protected QuestAction m_currAction;
	protected int m_eventIndex;
	protected bool m_start;
	protected Dictionary< string, List<QuestAction> > m_phaseList = new Dictionary<string, List<QuestAction>>();
	protected List<QuestAction> m_actionList = new List<QuestAction>();
	protected List<ActiveCondition> m_activeConditionList = new List<ActiveCondition>();
}
