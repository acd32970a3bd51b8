using UnityEngine;

/// <summary>
/// Asks before the saved game is wiped: confirm wipes it, cancel only closes.
/// </summary>
public class ResetDataPanel : FFMonoBehaviour
{
    public void SetActive(bool active)
    {
        this.gameObject.SetActive(active);
    }

    public void ResetData()
    {
        PlayerPrefs.DeleteAll();
        SetActive(false);
    }

    public void Cancel()
    {
        SetActive(false);
    }
}
