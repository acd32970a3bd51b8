/*
 * Holds one dialogue line's chat script, portrait name, speaker name and explanation image, which
 * Reset clears.
 */
using UnityEngine;

// 대화창 정보 정형화
public class DialogInfo
{	
	public QuestChatScript _chatScript = null;
	public string m_imageName;
	public string m_name;
	public string m_explain;

	// 초기화
	public void Reset()
	{
		_chatScript = null;
		m_imageName = string.Empty;
		m_name = string.Empty;
		m_explain = string.Empty;
	}
}
