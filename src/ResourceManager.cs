using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Makes copies of the prefabs under Resources/Prefab by name.
/// </summary>
public class ResourceManager : MonoBehaviour
{
    static ResourceManager instance;
    public static ResourceManager Instance
    {
        get { return instance; }
    }

    Dictionary<string, GameObject> m_prefabList = new Dictionary<string, GameObject>();

    public void Awake()
    {
        if (instance)
            return;

        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    // 프리팹을 모두 읽어 둔다. 하위 폴더의 프리팹도 이름으로 찾는다.
    public void LoadAllPrefab()
    {
        foreach (Object obj in Resources.LoadAll("Prefab", typeof(GameObject)))
            m_prefabList[obj.name] = (GameObject)obj;
    }

    /// <summary>
    /// Returns a new copy of the named prefab, or null when there is no such prefab.
    /// </summary>
    public GameObject ClonePrefab(string name)
    {
        GameObject prefab;
        if (!m_prefabList.TryGetValue(name, out prefab))
        {
            prefab = Resources.Load("Prefab/" + name, typeof(GameObject)) as GameObject;
            if (prefab == null)
            {
                Debug.LogError("NotFind Prefab " + name);
                return null;
            }
            m_prefabList.Add(name, prefab);
        }

        return Instantiate(prefab);
    }

    // 문자열 테이블의 글에 인자를 넣어 확인 창을 띄운다.
    public void OpenMessageBoxArgumentByTextScript(string textIndex, params object[] args)
    {
        GameObject messageBox = ClonePrefab("MessageBoxOK");
        messageBox.GetComponent<MessageBoxOK>().SetExplain(string.Format(ScriptManager.Instance.GetText(textIndex), args));
    }

    public GameObject ClonePrefab(string name, Vector3 pos)
    {
        GameObject obj = ClonePrefab(name);
        if (obj)
            obj.transform.position = pos;
        return obj;
    }
}
