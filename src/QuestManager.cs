/*
 * Keeps quests in three sets: daily, ready and executing. Each set is keyed by quest index and
 * mirrored into the saved quest data. Each frame, ready quests check their start conditions, and
 * at most one whose conditions hold is promoted to executing. Among executing quests, the first
 * direct-process one is started when none is running. A finished quest is queued through
 * RemoveQuest and dropped from the set and from save data on the next frame. A quest whose index
 * is already removed can be replayed, and while it runs, frames and event messages go to it alone.
 */
using System.Collections.Generic;

public class QuestManager : FFMonoBehaviour
{
	/// <summary>
	/// Set in Awake, so it is null until this component has woken; the last instance to wake
	/// replaces any earlier one.
	/// </summary>
	public static QuestManager Instance
	{
		get{ return instance; }
	}

	public override void Awake()
	{
		base.Awake();

		instance = this;
	}

	/// <summary>
	/// Builds every quest set from save data and scripts before the first frame.
	/// </summary>
	public void Start()
	{
		CheckQuest();
	}

	public void UpdateFrame()
	{
		// While a replay is running, it takes over every frame and normal quests are paused. A
		// failed replay is rewound and stopped, so it ends there.
		if( m_replayQuest != null )
		{
			m_replayQuest.UpdateFrame();
			if( m_replayQuest != null && m_replayQuest.IsStart() == false )
				ResetReplayQuest();
			return ;
		}
		// Becomes true if any executing quest has already started, which blocks both the
		// direct-process start below and the daily reset at the end of the frame.
		bool processExcute = false;
		foreach( var quest in m_excuteQuestList )
		{
			QuestBase questBase = quest.Value;

			if( questBase.IsStart() == false ) continue;

			processExcute = true;
		}

		// Only the first eligible direct-process quest starts in a frame, because starting it sets
		// processExcute. For example, with two waiting and none running, the second waits until
		// the first is no longer started.
		foreach( var quest in m_excuteQuestList )
		{
			QuestBase questBase = quest.Value;
			if( processExcute == false && questBase.questScript._directProcess && !questBase.completeQuest )
			{
				// Direct-process quests count as confirmed, as they do when loaded.
				ConfirmQuest( quest.Key );
				questBase.StartQuest();
				processExcute = true;
			}
			questBase.UpdateFrame();
		}
		
		// Removal waits until the loops above have ended, because removing from m_excuteQuestList
		// while a foreach over it is running would throw.
		if( m_removeQuest.Count != 0 )
		{
			for( int i = 0; i < m_removeQuest.Count; ++i )
			{
				UserInfo.Instance.questData.RemoveQuest( m_removeQuest[i] );
				m_excuteQuestList.Remove(m_removeQuest[i]);
				FFMonoBehaviourManager.Instance.SendEventActionMessage(ActionEventMessage.RecieveQuestReward, m_removeQuest[i]);
			}
			m_removeQuest.Clear();
		}

		// Ready quests check their conditions every frame; only one of them moves into execution
		// per frame.
		foreach( var quest in m_readyQuestList )
			quest.Value.UpdateFrame();

		CheckSatisfyCondition();

		// Promotion runs after the loop over ready quests has ended, because AddExcuteQuest
		// removes the quest from m_readyQuestList.
		ProcessSatisfyQuest();

		// The daily reset rebuilds all sets only when no executing quest is running, so a running
		// quest is never cleared mid-action.
		if( processExcute == false && UserInfo.Instance.questData.enableResetDailyQuest )
		{
			CheckQuest();
		}
	}

	/// <summary>
	/// Picks the first ready quest, in dictionary order, whose conditions all hold; a quest with no
	/// conditions counts as satisfied. A pick still waiting from before is kept.
	/// </summary>
	public void CheckSatisfyCondition()
	{
		if( m_satisfyQuest != null )
		{
			return;
		}
		foreach( var quest in m_readyQuestList )
		{
			QuestBase questBase = quest.Value;

			if( questBase.IsSatisFyCondition() == false )
				continue;

			m_satisfyQuest = questBase;

			break;
		}
	}
	
	private void ProcessSatisfyQuest()
	{
		if( m_satisfyQuest == null )
		{
			return;
		}
		
		AddExcuteQuest(m_satisfyQuest);
		
		m_satisfyQuest = null;
	}

	/// <summary>
	/// Rebuilds all three sets from scratch. When the daily reset flag is set, the flag is cleared
	/// and each daily index is passed to RemoveDailyQuest before LoadReadyQuest reads the saved
	/// lists.
	/// </summary>
	public void CheckQuest()
	{
		if( m_dailyQuestList != null )
			m_dailyQuestList.Clear();
		m_readyQuestList.Clear();
		m_excuteQuestList.Clear();

		LoadDailyQuest();
		if( UserInfo.Instance.questData.enableResetDailyQuest )
		{
			UserInfo.Instance.questData.enableResetDailyQuest = false;
			foreach( var quest in m_dailyQuestList )
			{
				UserInfo.Instance.questData.RemoveDailyQuest(quest.Key);
			}
		}

		LoadReadyQuest();
		LoadExcuteQuest();
		TownScene.Instance.CheckNewQuest();
	}

	/// <summary>
	/// Quests whose XML cannot be loaded are skipped. Dictionary.Add throws on a repeated index, so
	/// m_dailyQuestList must be cleared first, as CheckQuest does.
	/// </summary>
	public void LoadDailyQuest()
	{

        var questScriptS = ScriptManager.Instance.GetQuestScriptListByType( QuestType.Daily );
		for( int i = 0; i < questScriptS.Count; ++i )
		{
			var quest = QuestParser.LoadQuest(questScriptS[i]._questIndex);
			if(quest == null)
				continue;

			m_dailyQuestList.Add( questScriptS[i]._questIndex, quest );
		}
	}

	/// <summary>
	/// Fills the ready set in three passes: indices saved as ready, then start quests not tracked
	/// in any saved state, then daily quests that are likewise untracked. AddReadyQuest skips an
	/// index already present and saves new ones as ready.
	/// </summary>
	public void LoadReadyQuest()
	{
		List<int> list = UserInfo.Instance.questData.GetReadyQuestList();
		
		for( int i = 0; i < list.Count; ++i )
		{
			var quest = QuestParser.LoadQuest( list[i] );
			if(quest == null)
				continue;

			m_readyQuestList.Add( list[i], quest );
		}


	
		var questScriptList = ScriptManager.Instance.GetQuestScriptList();
		foreach( var data in questScriptList )
		{
			if( data.Value._startQuest == false ) continue;
			if( UserInfo.Instance.questData.IsReadyQuest(data.Key) ) continue;
			if( UserInfo.Instance.questData.IsRemoveQuest(data.Key) ) continue;
			if( UserInfo.Instance.questData.IsExcuteQuest(data.Key) ) continue;
					
			var quest = QuestParser.LoadQuest(data.Key);
			if(quest == null)
				continue;
		
			AddReadyQuest( quest );
		}


	
		foreach( var quest in m_dailyQuestList )
		{
			if( UserInfo.Instance.questData.IsReadyQuest(quest.Key)) continue;
			if( UserInfo.Instance.questData.IsRemoveQuest(quest.Key) ) continue;
			if( UserInfo.Instance.questData.IsExcuteQuest(quest.Key) ) continue;
				
			AddReadyQuest( quest.Value );
		}

		
	}

	/// <summary>
	/// Restores each saved executing quest with its complete and confirm flags but does not start
	/// it. It waits for StartQuest or for the direct-process start in UpdateFrame.
	/// </summary>
	public void LoadExcuteQuest()
	{
		Dictionary<int, ExcuteQuestSaveData> list = UserInfo.Instance.questData.GetExcuteQuestList();

		foreach( var data in list )
		{
			var quest = QuestParser.LoadQuest(data.Key);
			if(quest == null)
				continue;

			quest.completeQuest = data.Value.complete;
			quest.confirm = data.Value.confirm;
			if( quest.questScript._directProcess)
				quest.confirm = true;

			m_excuteQuestList.Add( data.Key, quest );
		}
	}

	/// <summary>
	/// The index must be in the executing set, or the indexer throws.
	/// </summary>
	public void CompleteQuest(int index)
	{
		m_excuteQuestList[index].completeQuest = true;
		UserInfo.Instance.questData.CompleteQuest(index);
		TownScene.Instance.CheckNewQuest();
	}

	/// <summary>
	/// Clears both the flag and the reference. UpdateFrame and OccurEventActionMessage test the
	/// reference, while IsEnableButtonClick tests the flag.
	/// </summary>
	public void ResetReplayQuest()
	{
		replayQuest = false;
		m_replayQuest = null;	
	}

	/// <summary>
	/// Only queues the index. CompleteQuest is broadcast now, while RecieveQuestReward is broadcast
	/// when UpdateFrame performs the removal.
	/// </summary>
	public void RemoveQuest(int index)
	{
		m_removeQuest.Add(index);
		FFMonoBehaviourManager.Instance.SendEventActionMessage(ActionEventMessage.CompleteQuest, index);
	}

	/// <summary>
	/// A quest that is already confirmed returns before save data is touched, so repeated calls do
	/// nothing.
	/// </summary>
	public void ConfirmQuest(int index)
	{
		if( m_excuteQuestList[index].confirm )
			return ;

		UserInfo.Instance.questData.ConfirmQuest(index);
		m_excuteQuestList[index].confirm = true;
		TownScene.Instance.CheckNewQuest();
	}

	public void AddReadyQuest( QuestBase questBase )
	{
		if( m_readyQuestList.ContainsKey( questBase.questScript._questIndex ) )
			return ;

		m_readyQuestList.Add( questBase.questScript._questIndex, questBase );
		UserInfo.Instance.questData.AddReadyQuest(questBase.questScript._questIndex);
	}

	/// <summary>
	/// Add throws if the index is already executing.
	/// </summary>
	public void AddExcuteQuest( QuestBase questBase )
	{
		UserInfo.Instance.questData.AddExcuteQuest(questBase.questScript._questIndex);
		m_excuteQuestList.Add( questBase.questScript._questIndex, questBase );
		if( m_readyQuestList.ContainsKey( questBase.questScript._questIndex ) )
		{
			m_readyQuestList.Remove( questBase.questScript._questIndex );
			UserInfo.Instance.questData.RemoveReadyQuest(questBase.questScript._questIndex);
		}

		TownScene.Instance.CheckNewQuest();
	}

	public override void OccurEventActionMessage(ActionEventMessage msg, params object [] paramList)
	{
		if( m_replayQuest != null )
		{
			m_replayQuest.OccurEventActionMessage(msg, paramList);
			return ;
		}

		// Executing quests receive each message before ready quests do.
		foreach(var quest in m_excuteQuestList)
		{
			var questBase = quest.Value;
			questBase.OccurEventActionMessage(msg, paramList);
		}

		foreach( var quest in m_readyQuestList )
		{
			var questBase = quest.Value;
			questBase.OccurEventActionMessage(msg, paramList);
		}

	}

	/// <summary>
	/// Does not consult the saved ready list; AddReadyQuest's key check skips an index that is
	/// already ready.
	/// </summary>
	public void LoadNextQuest(int index)
	{
		if( UserInfo.Instance.questData.IsRemoveQuest(index) ) return;
		if( UserInfo.Instance.questData.IsExcuteQuest(index) ) return;

		var quest = QuestParser.LoadQuest(index);
		if( quest == null )
			return ;
		
		AddReadyQuest(quest);
	}

	/// <summary>
	/// Clicks are allowed unless the current action of some started executing quest forbids them,
	/// so with no started quest the answer is true. During a replay, the replay quest alone
	/// decides.
	/// </summary>
	public bool IsEnableButtonClick()
	{
		if( replayQuest ) return m_replayQuest.IsEnableButtonClick();

		foreach( var quest in m_excuteQuestList )
		{
			var questBase = quest.Value;
		
			if( questBase.IsStart() == false )
				continue;

			if( questBase.IsEnableButtonClick() == false )
				return false;
		}
		
		return true;
	}

	/// <summary>
	/// A removed index is replayed from a fresh load without changing save data. An executing index
	/// restarts from Phase1. Any other index does nothing.
	/// </summary>
	public void StartQuest(int questIndex)
	{
		if( UserInfo.Instance.questData.IsRemoveQuest(questIndex) )
		{
			var quest = QuestParser.LoadQuest(questIndex);
			if( quest == null )
				return ;

			replayQuest = true;
			m_replayQuest = quest;
			m_replayQuest.StartQuest();
		}
		else if( m_excuteQuestList.ContainsKey(questIndex) )
			m_excuteQuestList[questIndex].StartQuest();
	}

	public bool IsStartQuest()
	{
		foreach( var quest in m_excuteQuestList )
		{
			var questBase = quest.Value;
			
			if( questBase.IsStart() == false )
				continue;

			return true;
		}
		
		return false;
	}

	public QuestBase GetExcuteQuest(int questIndex)
	{
		return m_excuteQuestList[questIndex];
	}

	public Dictionary<int, QuestBase> excuteQuestList
	{
		get{ return m_excuteQuestList; }
	}
	
	public Dictionary<int, QuestBase> dailyQuestList
	{
		get{ return m_dailyQuestList; }
	}
	
	
	QuestBase m_replayQuest;
	public bool replayQuest{ get; set; }
	/// <summary>
	/// Holds the ready quest chosen this frame between CheckSatisfyCondition and
	/// ProcessSatisfyQuest.
	/// </summary>
	QuestBase m_satisfyQuest;
	private static QuestManager instance;
	Dictionary<int, QuestBase> m_readyQuestList = new Dictionary<int, QuestBase>();
	Dictionary<int, QuestBase> m_excuteQuestList = new Dictionary<int, QuestBase>();
	Dictionary<int, QuestBase> m_dailyQuestList = new Dictionary<int, QuestBase>();

	/// <summary>
	/// Indices waiting for removal at the next UpdateFrame.
	/// </summary>
	List<int> m_removeQuest = new List<int>();

}
