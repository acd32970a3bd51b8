/// <summary>
/// The screen where a teammate learns a skill; leaving the practice teammate closes it.
/// </summary>
public class SkillLearnPanel : GuiPanel
{
}
