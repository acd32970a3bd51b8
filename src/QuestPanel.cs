using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The quest list of the town: the running quests, then the finished ones that can be played again.
/// Picking one starts it (and marks it seen), replays a finished one, or opens the reward of one
/// that waits for it; nothing starts while another quest is playing.
/// </summary>
public class QuestPanel : GuiPanel
{
	public UIGrid m_questGrid;

	public void OpenPanel()
	{
		ShowPanel();

		Util.RemoveGridChild(m_questGrid);
		foreach(var quest in QuestManager.Instance.excuteQuestList)
			AddQuest(quest.Value.questScript);

		List<int> removeList = UserInfo.Instance.questData.GetRemoveQuestList();
		for(int i = 0; i < removeList.Count; ++i)
		{
			QuestScript script = ScriptManager.Instance.GetQuestScript(removeList[i]);
			if(script != null && script._enableReplay && removeList.IndexOf(removeList[i]) == i)
				AddQuest(script);
		}
	}

	private void AddQuest(QuestScript script)
	{
		CustomButton button = Util.AddGridButton(m_questGrid, script._questIndexName, script._questName, gameObject, "SelectQuest");
		button.m_buttonIndex = "QuestList";
	}

	// 목록의 퀘스트를 골랐다. 버튼 이름이 퀘스트 인덱스 이름이다.
	public void SelectQuest(GameObject button)
	{
		if(QuestManager.Instance.IsStartQuest() || QuestManager.Instance.replayQuest)
			return;

		ClosePanel();

		int questIndex = Util.ChangeFromQuestNameToQuestIndex(button.name);
		if(!QuestManager.Instance.excuteQuestList.ContainsKey(questIndex))
		{
			QuestManager.Instance.StartQuest(questIndex);
			return;
		}

		QuestBase quest = QuestManager.Instance.GetExcuteQuest(questIndex);
		if(quest.completeQuest)
		{
			TownScene.Instance.m_rewardPanel.OpenPanel(questIndex, quest.questName, quest.questScript._clearReward);
			return;
		}

		QuestManager.Instance.ConfirmQuest(questIndex);
		QuestManager.Instance.StartQuest(questIndex);
	}
}
