/*
 * Quest step that opens the town stage info panel for the stage UserInfo reports as the
 * perfect-clear stage, then completes immediately.
 */
using UnityEngine;

public class OpenPerfectClearStageAction : QuestAction
{
    public OpenPerfectClearStageAction()
    {
    }

	public override void StartAction()
	{
		int stageIndex 		= UserInfo.Instance.stageData.GetPerfectClearStage();
        StageScript stage	= ScriptManager.Instance.GetStageScript(stageIndex);
		TownScene.Instance.m_stageInfoPanel.OpenPanel(stage);
		
        CompleteAction();
	}
}
