using UnityEngine;

/// <summary>
/// The panel for a new sound direction, which the controller opens and closes.
/// </summary>
public class SDToolSoundPanel : FFMonoBehaviour
{
	public void ShowPanel(bool show)
	{
		gameObject.SetActive(show);
	}
}
