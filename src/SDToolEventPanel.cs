using UnityEngine;

/// <summary>
/// The panel for a new event direction, which the controller opens and closes.
/// </summary>
public class SDToolEventPanel : FFMonoBehaviour
{
	public void ShowPanel(bool show)
	{
		gameObject.SetActive(show);
	}
}
