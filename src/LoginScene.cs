using UnityEngine;

/// <summary>
/// The first scene: after the logo the player signs in and starts from the menu of the platform.
/// Android signs in to Google Play Games first; the iOS menu has no account to link.
/// </summary>
public class LoginScene : MonoBehaviour
{
    static LoginScene instance;
    public static LoginScene Instance
    {
        get { return instance; }
    }

    public AndMenuPanel m_andMenuPanel;
    public IosMenuPanel m_iosMenuPanel;
    public LinkAccountPanel m_linkAccountPanel;
    public ChangeAccountPanel m_changeAccountPanel;

    public void Awake()
    {
        instance = this;
    }

    // 로고가 끝나면 플랫폼의 메뉴로.
    public void EndFadeIn()
    {
#if UNITY_IOS
        m_iosMenuPanel.SetActive(true);
#else
        ProcessLogIn();
#endif
    }

    /// <summary>
    /// Signs in through AndroidManager. Without an account the link panel offers a retry or play
    /// without one; an account other than the linked one asks before the change; otherwise the
    /// menu shows.
    /// </summary>
    public void ProcessLogIn()
    {
        string account = AndroidManager.Instance.GetAccountGPGS();
        string linkAccount = UserInfo.Instance.GetLinkAccount();

        if (account == null)
            m_linkAccountPanel.SetActive(true);
        else if (linkAccount != null && linkAccount != account)
            m_changeAccountPanel.SetActive(true);
        else
            m_andMenuPanel.SetActive(true);
    }
}
