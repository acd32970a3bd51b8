using UnityEngine;

/// <summary>
/// The card of the unit shown on the info panel: its picture at its grade and its grade stars
/// (filled up to the grade, empty up to the max grade).
/// </summary>
public class CardInfo : MonoBehaviour
{
    public UISprite m_cardSprite;
    public CustomLabel m_gradeLabel;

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
        m_cardSprite.spriteName = Util.FindEvolutionImage(ScriptManager.Instance.GetUnitScript(unitIndex), grade);
        m_gradeLabel.SetText(new string('★', grade) + new string('☆', maxGrade - grade));
    }
}
