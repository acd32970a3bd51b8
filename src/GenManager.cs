using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Spawns the stage script's units: turn gens when the battle's total turn reaches their start
/// turn (again every _nextFrame turns when it is set), unlimit gens each time their message comes.
/// </summary>
public class GenManager : FFMonoBehaviour
{
	static private GenManager instance;
	static public GenManager Instance {
		get { return instance; }
	}

	private List<GenInfo> m_turnGenList = new List<GenInfo>();
	private List<GenAction.unlimitGenInfo> m_unlimitGenList = new List<GenAction.unlimitGenInfo>();

	override public void Awake() {
		base.Awake();
		instance = this;
	}

	public void AddGenByTurn(GenInfo info) {
		m_turnGenList.Add(info);
	}

	public void AddGenByUnlimit(GenInfo info, ActionEventMessage msg) {
		GenAction.unlimitGenInfo unlimitInfo = new GenAction.unlimitGenInfo();
		unlimitInfo._info = info;
		unlimitInfo._msg = msg;
		m_unlimitGenList.Add(unlimitInfo);
	}

	// 이번 턴에 나올 유닛이 남아 있는가.
	public bool IsActiveGenManager() {
		for(int i = 0; i < m_turnGenList.Count; i++) {
			if(m_turnGenList[i]._startFrame <= BattleScene.Instance.totalTurn) return true;
		}
		return false;
	}

	// 유닛 풀의 크기: 등록된 생성 수.
	public int GetNumGen() {
		return m_turnGenList.Count + m_unlimitGenList.Count;
	}

	/// <summary>
	/// Called by the battle each frame: every turn gen whose turn has come appears; one that
	/// repeats waits for its next turn, the others are done.
	/// </summary>
	public void UpdateFrame() {
		for(int i = 0; i < m_turnGenList.Count; i++) {
			GenInfo info = m_turnGenList[i];
			if(info._startFrame > BattleScene.Instance.totalTurn) continue;

			Gen(info);
			if(info._nextFrame > 0) {
				info._startFrame += info._nextFrame;
			}
			else {
				m_turnGenList.RemoveAt(i--);
			}
		}
	}

	override public void OccurEventActionMessage(ActionEventMessage msg, params object[] paramList) {
		for(int i = 0; i < m_unlimitGenList.Count; i++) {
			if(m_unlimitGenList[i]._msg != msg) continue;

			// 이번 턴에 나오도록 넘긴다.
			GenInfo info = m_unlimitGenList[i]._info;
			info._startFrame = BattleScene.Instance.totalTurn;
			m_turnGenList.Add(info);
		}
	}

	private void Gen(GenInfo info) {
		TileManager tileManager = TileManager.Instance;
		Tile tile = null;
		switch(info._teamIndex) {
		case TeamIndex.PLAYER:
			tile = info._genIndex < 0 ? tileManager.GetRandomPlayerGen() : tileManager.GetPlayerGen(info._genIndex);
			break;
		case TeamIndex.NPC:
			tile = info._genIndex < 0 ? tileManager.GetRandomNpcGen() : tileManager.GetNpcGen(info._genIndex);
			break;
		default:
			tile = info._genIndex < 0 ? tileManager.GetRandomEnemyGen() : tileManager.GetEnemyGen(info._genIndex);
			break;
		}
		if(tile == null) { Debug.Log(string.Format("No tile for gen {0}", info._unitIndex)); return; }

		ObjectManager.Instance.AddUnit(info, tile);
		if(info._teamIndex == TeamIndex.PLAYER) {
			ObjectManager.Instance.AddNumPlayerTeam(1);
		}
	}
}
