/*
 * Quest step that moves to a battle stage. StartAction stores the stage script in user data and
 * spawns a Loading prefab aimed at BattleScene. UpdateFrame completes the step once no Loading
 * instance exists any more.
 */
using UnityEngine;
using System.Xml;

public class LinkStageAction : QuestAction
{
    private int m_stageIndex;

    public LinkStageAction()
    {
    }

    public override void ParseAction(XmlNode node, QuestParent questBase, string phaseName)
    {
        int stageIndex = 0;

        foreach (XmlAttribute attribute in node.Attributes)
        {
            switch (attribute.Name)
            {
                case "Index":
                    stageIndex = Util.ChangeFromStageNameToStageIndex(attribute.Value);
                    break;

                default:
                    Debug.Log(string.Format("Invalid Parse LinkStage Error! {0}", attribute.Name));
                    break;
            }
        }

        SetStageIndex(stageIndex);
    }

	public override void UpdateFrame()
	{
		// Waits, frame by frame, for the loader to clear its instance.
		if(Loading.Instance != null) return;

        CompleteAction();
	}

	public override void StartAction()
	{
		StageScript stageScript = ScriptManager.Instance.GetStageScript(m_stageIndex);
		UserInfo.Instance.stageData.stageScript	 = stageScript;
		ResourceManager.Instance.ClonePrefab("Loading", Vector3.zero);
		// Loading.Instance must already be non-null once ClonePrefab returns, or this assignment
		// throws.
		Loading.Instance.loadingScene	= "BattleScene";
	}

    public void SetStageIndex(int stageIndex)
    {
        m_stageIndex = stageIndex;
    }
}
