using UnityEngine;

/// <summary>
/// A cue's marker on the skill-direction editor's timeline (the EventSlider prefab): the cue it
/// stands for, on its kind's track at its value. A click on it shows the cue; its buttons edit and
/// delete it through the controller.
/// </summary>
public class DirectionInfo : MonoBehaviour
{
	public DirectionBasic _basic;

	public void Init(UISlider timeSlider, UISlider trackSlider, float value)
	{
		transform.parent = trackSlider.transform;
		GetComponent<UISlider>().value = value;

		// 트랙 위에서 시간 순서로: 같거나 앞선 마커들 뒤에 놓는다.
		int index = 0;
		foreach(Transform child in trackSlider.transform)
		{
			DirectionInfo info = child.GetComponent<DirectionInfo>();
			if(child != transform && (info == null || info.GetComponent<UISlider>().value <= value))
			{
				index++;
			}
		}
		transform.SetSiblingIndex(index);
	}

	void ShowInfo()
	{
		_basic.ShowInfo();
	}

	void Edit()
	{
		SDToolControllerPanel.Instance.EditEvent(gameObject);
	}

	void Delete()
	{
		SDToolControllerPanel.Instance.DeleteEvent(gameObject);
	}
}
