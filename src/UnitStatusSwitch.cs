/// <summary>
/// Switches a spawn sets on its unit: _throphy marks a unit that carries a trophy.
/// </summary>
public class UnitStatusSwitch
{
	public bool _throphy;
}
