using UnityEngine;

/// <summary>
/// The automatic play-test: while one is in the scene, quest steps that wait for the player go on
/// by themselves. Normal play has none.
/// </summary>
public class AutoTestManager : MonoBehaviour
{
	static AutoTestManager instance;
	public static AutoTestManager Instance
	{
		get { return instance; }
	}

	public void Awake()
	{
		instance = this;
	}
}
