/// <summary>
/// Extends the base quest so that finishing the last action ends the quest through QuestManager. A
/// replay is just cleared. Otherwise the quest is marked complete, then either queued for removal
/// when its script sets no clear reward, or the reward panel opens. SetQuestInfo must run first,
/// since completion reads the script.
/// </summary>
public class QuestBase : QuestParent
{
	public QuestBase()
	{
	}

	public virtual void Release()
	{
	
	}
	
	public override void CompleteAction()
	{
		m_eventIndex++;
		if( m_eventIndex >= m_actionList.Count )
		{
			// A finished quest no longer counts as started, also while its reward waits.
			completeQuest = true;
			m_start = false;
				
			if( QuestManager.Instance.replayQuest )
			{
				QuestManager.Instance.ResetReplayQuest();
				return ;
			}
		
			QuestManager.Instance.CompleteQuest(questScript._questIndex); 
			if(!questScript._clearReward.setting)
			{
				recieveReward = true;
				QuestManager.Instance.RemoveQuest(questScript._questIndex);
			}
			else
				TownScene.Instance.m_rewardPanel.OpenPanel(questScript._questIndex, questScript._questName, questScript._clearReward);
			return ;
		}

		m_currAction = m_actionList[m_eventIndex];
		m_currAction.StartAction();
	}

	public void SetQuestInfo(QuestScript questScript)
	{
		m_questScript = questScript;
	}

	
	public QuestScript questScript
	{
		get{ return m_questScript;}
	}


	public bool directStartProcess{ get; set; }
	
	public bool confirm{ get; set; }

	public bool recieveReward{ get; set; }

	private QuestScript m_questScript;
}
