/*
 * Quest step that marks the parent quest as failed when it starts; it does not call CompleteAction
 * itself.
 */
using UnityEngine;

public class FailAction : QuestAction
{
    public FailAction()
    {
    }

    public override void Release()
    {
    }

    public override void UpdateFrame()
    {
    }

	public override void StartAction()
	{
		m_parent.SetQuestFail();
	}
}
