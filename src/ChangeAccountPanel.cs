/*
 * Asks whether to switch to the signed-in account. Cancel hides this panel and shows the scene's
 * link-account panel again, while change wipes every PlayerPrefs entry, links the account and
 * loads TownScene.
 */
using UnityEngine;

public class ChangeAccountPanel : FFMonoBehaviour {

    	public CustomLabel        m_label;
    	
    public void SetActive(bool active)
    {
        this.gameObject.SetActive(active);
        m_label.SetTextScriptArgument(AndroidManager.Instance.GetNameGPGS());
    }
    
    public void CancelLogin()
    {
        SetActive(false);
        
        LoginScene.Instance.m_linkAccountPanel.SetActive(true);
    }
    
    public void ChangeAccount()
    {
        // The language is read before DeleteAll and written back after it, so it survives the
        // wipe.
        LanguageIndex languageIndex = ScriptManager.Instance.languageIndex;
        PlayerPrefs.DeleteAll();
        ScriptManager.Instance.SaveLanguageData(languageIndex);
        
        UserInfo.Instance.SetLinkAccount(AndroidManager.Instance.GetAccountGPGS());
        ResourceManager.Instance.ClonePrefab("Loading", Vector3.zero);
		Loading.Instance.loadingScene = "TownScene";
    }
}
