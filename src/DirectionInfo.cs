using UnityEngine;

/// <summary>
/// A cue's marker on the skill-direction editor's timeline (the EventSlider prefab): the cue it
/// stands for, on its kind's track at its value.
/// </summary>
public class DirectionInfo : MonoBehaviour
{
	public DirectionBasic _basic;

	public void Init(UISlider timeSlider, UISlider trackSlider, float value)
	{
		transform.parent = trackSlider.transform;
		GetComponent<UISlider>().value = value;
	}
}
