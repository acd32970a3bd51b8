/*
 * Base class for quest steps, whose default members do nothing or return permissive values.
 * CompleteAction forwards to the parent set by Init, so Init must run before a step completes.
 * UpdateFrame counts down and calls UpdateOneSecond about once a second; subclasses that override
 * UpdateFrame without calling it lose that tick.
 */
using UnityEngine;
using System.Xml;

public class QuestAction
{
    protected QuestParent m_parent;
    /// <summary>
    /// Starts at 0, so the first UpdateFrame call already fires UpdateOneSecond.
    /// </summary>
    private float m_elapsedTime;

    public QuestAction()
    {
    }

    public virtual void Init(QuestParent parent)
    {
        m_parent = parent;
    }

    public virtual void Release()
    {
    }

    public virtual void UpdateFrame()
    {
        m_elapsedTime -= Time.deltaTime;
        if (m_elapsedTime <= 0.0f)
        {
            UpdateOneSecond();
            // Reset to a full second rather than added to, so time left over from a long frame is
            // dropped.
            m_elapsedTime = 1.0f;
        }
    }

    public virtual void UpdateOneSecond()
    {
    }

    public virtual void Reset()
    {
    }

	public virtual void StartAction()
	{
	}

	public virtual bool IsStopProcessByQuest()
	{
		return true;
	}

	public virtual string GetDetailExplain()
	{
		return string.Empty;
	}

	public virtual bool IsChatAction()
	{
		return false;
	}

	public virtual bool IsEnableButtonClick()
	{
		return true;
	}

    public virtual void OccurEventActionMessage(ActionEventMessage msg, params object[] paramList)
    {
    }

    public virtual void CompleteAction()
    {
        m_parent.CompleteAction();
    }

    public virtual void ParseAction(XmlNode node, QuestParent questBase, string phaseName)
    {
    }
}
