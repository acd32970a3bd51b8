using UnityEngine;

/// <summary>
/// The battle of the stage the town chose. The quest steps here ask it only whether a battle is on
/// and whether it plays by itself.
/// </summary>
public class BattleScene : FFMonoBehaviour
{
	static private BattleScene instance;
	static public BattleScene Instance {
		get { return instance; }
	}

	override public void Awake() {
		base.Awake();
		instance = this;
	}

	public bool IsAutoBattle() {
		return UserInfo.Instance.stageData.autoBattleSystem;
	}
}
