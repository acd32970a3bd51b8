/*
 * Quest step that waits a set number of seconds, counted from StartAction using frame delta times,
 * and then completes once. It reports button clicks as disabled while it runs.
 */
using UnityEngine;
using System.Xml;

public class ElapsedTimeAction : QuestAction
{
    /// <summary>
    /// Wait length in seconds, 1 unless the Time attribute gives another; that value is parsed with
    /// invariant culture, so "2.5" always means two and a half.
    /// </summary>
    private float m_elapsedTime = 1.0f;
    private float m_currentTime;
    private bool m_end;

    public ElapsedTimeAction()
    {
    }

    public override void ParseAction(XmlNode node, QuestParent questBase, string phaseName)
    {
        foreach (XmlAttribute attribute in node.Attributes)
        {
            switch (attribute.Name)
            {   
                case "Time":
                    m_elapsedTime = float.Parse(attribute.Value, System.Globalization.CultureInfo.InvariantCulture);
                    break;

                default:
                    Debug.Log(string.Format("Invalid Parse ElapsedTimeAction Error! {0} Name={1}", attribute.Name, questBase.questName));
                    break;
            }
        }
    }

    public override void UpdateFrame()
    {
		if(m_end) return;

		m_currentTime	+= Time.deltaTime;
		// Example: with Time 0.5 and 0.2-second frames, the total reaches 0.6 on the third frame,
		// and that frame completes the step.
		if(m_currentTime < m_elapsedTime) return;

		m_end	= true;
        CompleteAction();
    }

	public override void StartAction()
	{
		m_currentTime = 0.0f;
		m_end	= false;
	}

	public override bool IsEnableButtonClick()
	{
		return false;
	}
}
