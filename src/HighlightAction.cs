/*
 * Quest step that shows a ClickButtonEffect for a fixed time, optionally aimed at a label, a
 * button or both, then releases the effect and completes. The effect is created in StartAction and
 * released in UpdateFrame, so StartAction must run first. Button clicks are reported as disabled
 * while the step runs.
 */
using UnityEngine;
using System.Xml;

public class HighlightAction : QuestAction
{
	/// <summary>
	/// Display time in seconds, 1 unless the Time attribute overrides it; parsed with invariant
	/// culture.
	/// </summary>
	private float m_time = 1.0f;
	private string m_labelIndex;
	private string m_buttonIndex;
	private float m_currentTime;
	private bool m_end;
	private ClickButtonEffect m_effect;

    public HighlightAction()
    {
    }

    public override void ParseAction(XmlNode node, QuestParent questBase, string phaseName)
    {
        foreach (XmlAttribute attribute in node.Attributes)
        {
            switch (attribute.Name)
            {
                case "LabelIndex":
                    m_labelIndex = attribute.Value;
                    break;

                case "ButtonIndex":
                    m_buttonIndex = attribute.Value;
                    break;

				case "Time":
					m_time = float.Parse(attribute.Value, System.Globalization.CultureInfo.InvariantCulture);
					break;

                default:
                    Debug.Log(string.Format("Invalid Parse LabelAction Error! {0} Name={1}", attribute.Name, questBase.questName));
                    break;
            }
        }
    }

    public override void UpdateFrame()
    {
		if(m_end) return;

		m_currentTime	+= Time.deltaTime;
		if(m_currentTime < m_time) return;

		m_end	= true;

		m_effect.Release();
        CompleteAction();
    }

	public override void StartAction()
	{
		m_currentTime = 0.0f;
		m_end	= false;
		GameObject effectObject	= ResourceManager.Instance.ClonePrefab("ClickButtonEffect");
		m_effect				= effectObject.GetComponent<ClickButtonEffect>();
		// Label and button are each applied only if their attribute was present; with neither
		// attribute, no setter is called.
		if(m_labelIndex != null)
			m_effect.SetLabel(m_labelIndex);

		// The highlighted button is looked up with array index 0.
		if(m_buttonIndex != null)
			m_effect.SetHighlightButton(m_buttonIndex, 0);
	}

	public override bool IsEnableButtonClick()
	{
		return false;
	}
}
