/// <summary>
/// One spawn of the stage script: which unit (or a random one of up to three categories), its
/// team, level, grade and AI, the turn it comes at, the turns between repeats (0 = once) and the
/// gen tile (-1 = a free one of its team at random).
/// </summary>
public class GenInfo
{
	public int _unitIndex;
	public UnitCategory1 _unitcategory1 = UnitCategory1.None;
	public UnitCategory1 _unitcategory2 = UnitCategory1.None;
	public UnitCategory1 _unitcategory3 = UnitCategory1.None;
	public TeamIndex _teamIndex = TeamIndex.ENEMY;
	public bool _auto;
	public int _level = 1;
	public int _grade = 1;
	public AiType _aiKind = AiType.None;
	public bool _throphy;
	public int _startFrame;
	public int _nextFrame;
	public int _genIndex = -1;
}
