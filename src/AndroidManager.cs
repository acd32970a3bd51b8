using UnityEngine;
using System.Xml;
using GooglePlayGames;

/// <summary>
/// The game's side of Google Play Games: the signed-in account and the cloud save slot.
/// </summary>
public class AndroidManager : MonoBehaviour
{
    static AndroidManager instance;
    public static AndroidManager Instance
    {
        get { return instance; }
    }

    // LoadGame 으로 읽어 온 클라우드 데이터.
    string m_loadData;

    public void Awake()
    {
        if (instance)
            return;

        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    // 로그인한 계정. 없으면 null.
    public string GetAccountGPGS()
    {
        return PlayGamesPlatform.account;
    }

    public string GetNameGPGS()
    {
        return PlayGamesPlatform.account;
    }

    /// <summary>
    /// Reads the cloud slot and answers whether there was a save to load.
    /// </summary>
    public void LoadGame(string slotName, System.Action<bool> result)
    {
        m_loadData = PlayGamesPlatform.ReadSlot(slotName);
        result(m_loadData != null);
    }

    // LoadGame 으로 읽은 데이터를 적용한다.
    public void ProcessLoad()
    {
        if (m_loadData == null)
            return;

        XmlDocument doc = new XmlDocument();
        doc.LoadXml(m_loadData);
        UserInfo.Instance.GoogleLoadData(doc.DocumentElement);
    }

    public void SaveGame(string slotName, string data)
    {
        if (!PlayGamesPlatform.WriteSlot(slotName, data))
            Debug.Log("SaveGame failed: not signed in");
    }
}
