using UnityEngine;

/// <summary>
/// The skill-direction editor's scene: the attacker and the defender that a direction is tried on,
/// side by side on a small flat map, and the file name with its load and save buttons. The two
/// units are also SkillManager's, since the directions' cues act on SkillManager's units.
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

	public int m_attackerIndex;			// 유닛 번호
	public int m_defenderIndex;
	public UIInput m_fileNameInput;		// GameData/Skill/SkillDirection 아래 파일 이름

	public override void Awake()
	{
		base.Awake();
		instance = this;
	}

	void Start()
	{
		// 효과 프리팹은 Prefab 아래 폴더에 있다.
		ResourceManager.Instance.LoadAllPrefab();

		// 3 x 5 평지, 가운데 줄에 공격자와 방어자가 마주 선다. 뒤로 밀리거나 뛰어넘을 자리가 있다.
		TileManager.Instance.SetTile(3, 5);
		TileManager.Instance.SetTileProperty(MapTerrain.Brick01);
		m_attacker = CreateUnit(m_attackerIndex, TileManager.Instance.GetTile(1, 1), TeamIndex.PLAYER);
		m_defender = CreateUnit(m_defenderIndex, TileManager.Instance.GetTile(1, 2), TeamIndex.ENEMY);

		SkillManager.Instance.m_attacker = m_attacker;
		SkillManager.Instance.m_defender = m_defender;
		SkillManager.Instance.GetTargetList().Add(m_defender);
	}

	Unit CreateUnit(int unitIndex, Tile tile, TeamIndex teamIndex)
	{
		Unit unit = ResourceManager.Instance.ClonePrefab("Unit").GetComponent<Unit>();
		unit.Init(unitIndex, tile, 1, 1, teamIndex);
		return unit;
	}

	void Load()
	{
		SDToolControllerPanel.Instance.ParserDirection(m_fileNameInput.value);
	}

	void Save()
	{
		SDToolControllerPanel.Instance.SaveDirection(m_fileNameInput.value);
	}
}
