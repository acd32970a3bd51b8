using UnityEngine;

/// <summary>
/// The skill-direction editor's scene: the attacker and the defender that a direction is tried on.
/// </summary>
public class SDToolScene : FFMonoBehaviour
{
	static SDToolScene instance;
	public static SDToolScene Instance
	{
		get { return instance; }
	}

	public Unit m_attacker;
	public Unit m_defender;

	public override void Awake()
	{
		base.Awake();
		instance = this;
	}
}
