using UnityEngine;

/// <summary>
/// The card of the unit shown on the info panel.
/// </summary>
public class CardInfo : MonoBehaviour
{
    public void Reset()
    {
        ShowPanel(false);
    }

    public void ShowPanel(bool show)
    {
        gameObject.SetActive(show);
    }

    public void SetCardInfo(int unitIndex, int maxGrade, int grade)
    {
    }
}
