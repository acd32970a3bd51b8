using System.Collections.Generic;

/// <summary>
/// Shows the clear reward of a finished quest; OK hands the reward over and lets the quest go.
/// Rewards of quests that finish while one shows wait their turn and show one after another.
/// </summary>
public class RewardPanel : GuiPanel
{
    public CustomLabel m_questName;
    public CustomLabel m_reward;

    int m_questIndex;
    RewardAssets m_rewardAssets;
    List<int> m_waitQuestList = new List<int>();

    public void OpenPanel(int questIndex, string questName, RewardAssets reward)
    {
        // 다른 퀘스트의 보상이 떠 있으면 그 보상을 받은 다음에 보인다.
        if (gameObject.activeSelf)
        {
            if (questIndex != m_questIndex && !m_waitQuestList.Contains(questIndex))
                m_waitQuestList.Add(questIndex);
            return;
        }
        m_waitQuestList.Remove(questIndex);
        ShowPanel();

        m_questIndex = questIndex;
        m_rewardAssets = reward;
        m_questName.SetText(questName);

        string text = string.Empty;
        for (int i = 0; i < reward._itemList.Count; ++i)
            text += string.Format("{0} {1}\n", ScriptManager.Instance.GetItemScript(reward._itemList[i]._itemIndex)._itemName, reward._itemList[i]._num);
        m_reward.SetText(text.TrimEnd('\n'));
    }

    // 보상을 받는다.
    public void RecieveReward()
    {
        ClosePanel();

        UserInfo.Instance.invenData.GainItem(m_rewardAssets);
        QuestManager.Instance.RemoveQuest(m_questIndex);

        if (m_waitQuestList.Count > 0)
        {
            QuestScript script = ScriptManager.Instance.GetQuestScript(m_waitQuestList[0]);
            OpenPanel(script._questIndex, script._questName, script._clearReward);
        }
    }
}
