using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Picker for a new event direction: the attacker's and the defender's skill event (an empty name
/// is none), added at the current slider time.
/// </summary>
public class SDToolEventPanel : FFMonoBehaviour
{
	public UIPopupList m_attackerEventList;
	public UIPopupList m_defenderEventList;

	public void ShowPanel(bool show)
	{
		gameObject.SetActive(show);
		if(show == true)
		{
			// 스킬 이벤트 파일들. 열 때마다 목록을 새로 채운다.
			Dictionary<string, TextAsset> eventList = new Dictionary<string, TextAsset>();
			SkillEventScript.LoadScript(string.Empty, eventList);
			SetList(m_attackerEventList, eventList.Keys);
			SetList(m_defenderEventList, eventList.Keys);
		}
	}

	void SetList(UIPopupList list, IEnumerable<string> names)
	{
		list.items.Clear();
		list.items.Add(string.Empty);
		list.items.AddRange(names);
		list.value = string.Empty;
	}

	// 둘 다 비었으면 넣지 않고 닫는다.
	public void SetEvent()
	{
		if(m_attackerEventList.value != string.Empty || m_defenderEventList.value != string.Empty)
		{
			SDToolControllerPanel.Instance.AddEventDirection(m_attackerEventList.value, m_defenderEventList.value, SDToolControllerPanel.Instance.m_effectSlider.value);
		}
		ShowPanel(false);
	}
}
