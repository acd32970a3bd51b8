using UnityEngine;

/// <summary>
/// Picker for a new sound direction: a sound under Resources/Sound, where SoundManager plays it
/// from, added at the current slider time.
/// </summary>
public class SDToolSoundPanel : FFMonoBehaviour
{
	public UIPopupList m_soundList;

	public void ShowPanel(bool show)
	{
		gameObject.SetActive(show);
		if(show == true)
		{
			// 열 때마다 목록을 새로 채운다.
			m_soundList.items.Clear();
			foreach(Object obj in Resources.LoadAll("Sound", typeof(AudioClip)))
			{
				m_soundList.items.Add(obj.name);
			}
			m_soundList.value = string.Empty;
		}
	}

	// 고른 소리가 없으면 넣지 않고 닫는다.
	public void SetSound()
	{
		if(m_soundList.value != string.Empty)
		{
			SDToolControllerPanel.Instance.AddSoundDirection(m_soundList.value, SDToolControllerPanel.Instance.m_effectSlider.value);
		}
		ShowPanel(false);
	}
}
