/// <summary>
/// One beam of a line render event: the target its end follows and the beam.
/// </summary>
public class LineRendererInfo
{
	public Unit _target;
	public SkillLineRenderer _line;
}
