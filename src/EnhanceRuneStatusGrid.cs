using UnityEngine;

/// <summary>
/// The statuses of one rune, a line each: its main statuses (a composited rune has two) and its
/// support statuses, as "name +level".
/// </summary>
public class EnhanceRuneStatusGrid : MonoBehaviour
{
    public CustomLabel m_mainLabel;
    public CustomLabel m_supportLabel;

    public void SetActive(bool active)
    {
        gameObject.SetActive(active);
    }

    public void SetEnhanceStatus(EnhanceRuneSaveData saveData)
    {
        m_mainLabel.SetText(StatusText(saveData._mainStatus));
        m_supportLabel.SetText(StatusText(saveData._supportStatus));
    }

    // 빈 칸은 건너뛴다.
    static string StatusText(EnhanceRuneStatusData[] statusList)
    {
        string text = string.Empty;
        for (int i = 0; i < statusList.Length; ++i)
        {
            if (statusList[i] != null)
                text += string.Format("{0} +{1}\n", Util.StatusIndexToString(statusList[i]._status), statusList[i]._level);
        }
        return text.TrimEnd('\n');
    }
}
