/*
 * iOS start menu with no cloud account: start spawns the Loading prefab aimed at TownScene, and
 * reset opens the confirm panel.
 */
using UnityEngine;

public class IosMenuPanel : FFMonoBehaviour {

    	public ResetDataPanel       m_resetDataConfirmPanel;
	public void SetActive(bool active)
	{
		this.gameObject.SetActive(active);
	}

	public void StartGame()
	{
		ResourceManager.Instance.ClonePrefab("Loading", Vector3.zero);
		Loading.Instance.loadingScene = "TownScene";
	}

	public void Reset()
	{
		m_resetDataConfirmPanel.SetActive(true);
	}
}
