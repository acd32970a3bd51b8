/*
 * Quest step that hides either the camera controller or one named UI button when it starts, then
 * completes immediately.
 */
using UnityEngine;
using System.Xml;

public class HideButtonAction : QuestAction
{
    /// <summary>
    /// Button name from ButtonIndex; the exact value "CameraController" targets the camera
    /// controller instead of a UI button.
    /// </summary>
    private string m_clickIndex;

    public HideButtonAction()
    {
    }

    public override void ParseAction(XmlNode node, QuestParent questBase, string phaseName)
    {
        foreach (XmlAttribute attribute in node.Attributes)
        {
            switch (attribute.Name)
            {
                case "ButtonIndex":
                    m_clickIndex = attribute.Value;
                    break;

                default:
                    Debug.Log(string.Format("Invalid Parse Button Error! {0} Name={1}", attribute.Name, questBase.questName));
                    break;
            }
        }
    }


	public override void StartAction()
	{
		if(m_clickIndex == "CameraController")
		{
			CameraController.Instance.SetActive(false);
		}
		else
		{
			// The button is looked up with array index 0, so only that entry among buttons sharing
			// the name is hidden.
			CustomButton button = UIControllManager.Instance.GetCustomButton(m_clickIndex, 0);
			button.SetActive(false);
		}
		CompleteAction();
	}
}
