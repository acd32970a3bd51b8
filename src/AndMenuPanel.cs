/*
 * Runs the Android start menu. Showing it disables all three buttons and puts the account name
 * from AndroidManager in the label. With no linked account, clicks are blocked while a cloud load
 * of "FirstTactics" runs, with LoadResult as its callback; otherwise LoadResult(false) runs at
 * once. StartGame and LoadData both record the account as linked and spawn the Loading prefab
 * aimed at TownScene.
 */
using UnityEngine;

public class AndMenuPanel : FFMonoBehaviour {

    	public ResetDataPanel       m_resetDataConfirmPanel;
	public CustomLabel      	m_label;
	public CustomButton 		m_loadDataButton;
	public CustomButton 		m_startGameButton;
	public CustomButton 		m_resetGameButton;

	public void SetActive(bool active)
	{
		// Buttons stay disabled until LoadResult decides which of them may be used.
		m_loadDataButton.SetEnable(false);
		m_startGameButton.SetEnable(false);
		m_resetGameButton.SetEnable(false);

		this.gameObject.SetActive(active);
		m_label.SetTextScriptArgument(AndroidManager.Instance.GetNameGPGS());
		
		if(active)
		{
			if(UserInfo.Instance.GetLinkAccount() == null)
			{
				UIControllManager.Instance.BlockClick(true);
				AndroidManager.Instance.LoadGame("FirstTactics", LoadResult);
			}
			else
			{
				LoadResult(false);
			}
		}
	}


	public void LoadData()
	{
		AndroidManager.Instance.ProcessLoad();
		
		UserInfo.Instance.SetLinkAccount(AndroidManager.Instance.GetAccountGPGS());
		ResourceManager.Instance.ClonePrefab("Loading", Vector3.zero);
		Loading.Instance.loadingScene = "TownScene";
	}

	public void StartGame()
	{
		UserInfo.Instance.SetLinkAccount(AndroidManager.Instance.GetAccountGPGS());
		ResourceManager.Instance.ClonePrefab("Loading", Vector3.zero);
		Loading.Instance.loadingScene = "TownScene";
	}	

	public void Reset()
	{
		m_resetDataConfirmPanel.SetActive(true);
	}

	public void LoadResult(bool result)
	{
		WaitPanel.Instance.ClosePanel();

		m_startGameButton.SetEnable(true);
		m_resetGameButton.SetEnable(true);

		string account = UserInfo.Instance.GetLinkAccount();
		// Load is offered only to an unlinked account whose cloud load succeeded, so the linked
		// path, which passes false, always leaves it disabled.
		if(account == null && result)
		{
			m_loadDataButton.SetEnable(true);
		}
		else
		{
			m_loadDataButton.SetEnable(false);
		}
	}

}
