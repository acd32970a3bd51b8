/*
 * Plays the skill-data editor scene through host commands, then checks the form on screen, the
 * skill scripts in ScriptManager and the list file that Save writes. Play starts the scene only
 * while no ScriptManager exists, so within a test each later call keeps the earlier edits, and
 * every call picks ShieldWall before running its own commands. Skill reads a skill's current
 * script by index name, so a check can see whether a form edit has reached the script without a
 * save.
 */
using System.IO;
using Xunit;

// The skill-data editor played from its own scene as the host plays it; saves land in the test's
// working directory.
public class SkillToolTests : GameTest
{
    const string Info = "SkillTool/Info/";
    /// <summary>
    /// The first buff row of the form. Appending #2 names the second row of the same name.
    /// </summary>
    const string Row = Info + "BuffList/BuffPanel(Clone)";
    /// <summary>
    /// The list file that Save writes and a restarted scene reads.
    /// </summary>
    const string SkillFile = "Assets/Resources/GameData/SkillScriptList.xml";

    // Starts the editor on ShieldWall (level 1: one AddStatBuff, PhysicalDefence +10) and plays the
    // commands; returns what they printed.
    string Play(params string[] commands)
    {
        if (ScriptManager.Instance == null)
            m_player.Start("SkillToolScene");
        // One writer collects what every command prints, so Play returns it all together.
        StringWriter output = new StringWriter();
        m_player.Command("pick SkillTool/SkillList ShieldWall", output);
        foreach (string command in commands)
            m_player.Command(command, output);
        return output.ToString();
    }

    static SkillScript Skill(string indexName)
    {
        return ScriptManager.Instance.GetSkillScriptBySkillIndexName(indexName);
    }

    [Fact]
    public void PickingASkillShowsItsFieldsLevelOneAndARowPerBuff()
    {
        // show prints the whole Info subtree, so each label, popup, toggle and input below is
        // found in one string.
        string screen = Play("show SkillTool/Info");

        Assert.Contains("Index \"스킬인덱스 : 5\"", screen);
        Assert.Contains("IndexName \"스킬인덱스네임 : ShieldWall\"", screen);
        Assert.Contains("Name \"스킬네임 : 방패의 벽\"", screen);
        Assert.Contains("Type popup=\"ActiveSkill\"", screen);
        Assert.Contains("Target popup=\"OurTeamTarget\"", screen);
        Assert.Contains("ActionType popup=\"NormalAttack\"", screen);
        Assert.Contains("EnableLearn toggle=on", screen);
        Assert.Contains("GoodBuff toggle=on", screen);
        Assert.Contains("UseMana input=\"20\"", screen);
        Assert.Contains("RadiusX input=\"1\"", screen);
        // Level 1 of ShieldWall has exactly one buff row.
        Assert.Single(m_player.Find(Info + "BuffList").transform);
        Assert.Contains("Status popup=\"PhysicalDefence\"", screen);
        Assert.Contains("Value input=\"10\"", screen);
        Assert.DoesNotContain("exception", Log);
    }

    [Fact]
    public void LevelsWrapBothWaysAndKeepTheEditsOfTheLevelLeft()
    {
        // LevelDown from level 1 wraps to 5, where the buff value is 30. The 99 typed at level 1
        // stays with level 1.
        Play("type " + Info + "LevelData/UseMana 99", "click " + Info + "LevelDown");
        Assert.Equal("Level popup=\"5\" of 5\n", m_player.Show(Info + "Level"));
        Assert.Contains("Value input=\"30\"", m_player.Show(Row));

        // LevelUp from 5 wraps back to 1, and the 99 is still there.
        Play("click " + Info + "LevelUp");
        Assert.Equal("Level popup=\"1\" of 5\n", m_player.Show(Info + "Level"));
        Assert.Contains("UseMana input=\"99\"", m_player.Show(Info + "LevelData"));

        // Level 3 shows a buff value of 20. The 99 has reached level 1's script without any save.
        Play("pick " + Info + "Level 3");
        Assert.Contains("Value input=\"20\"", m_player.Show(Row));
        Assert.Equal(99, Skill("ShieldWall")._skillLevelData[0]._useMana);
    }

    [Fact]
    public void BuffsAreAddedWithTheirMessageAndTargetRetypedEditedAndRemoved()
    {
        // AddBuff with a target but no message adds no row.
        Play("pick " + Info + "BuffTarget Target", "click " + Info + "AddBuff");
        Assert.Single(m_player.Find(Info + "BuffList").transform);

        // With message and target set, a second row is added, retyped to AccumStatBuff on Critical
        // with a max of 7, and saved as buff index 1.
        Play("pick " + Info + "BuffMessage Gen", "pick " + Info + "BuffTarget Target", "click " + Info + "AddBuff",
            "pick " + Row + "#2/Type AccumStatBuff", "pick " + Row + "#2/AccumStat/Status Critical",
            "type " + Row + "#2/AccumStat/MaxValue 7", "click SkillTool/Save");
        string row = m_player.Show(Row + "#2");
        Assert.Contains("ActiveMessage popup=\"Gen\"", row);
        Assert.Contains("TargetIndex popup=\"Target\"", row);
        Assert.Contains("AccumStat", row);
        BuffData buff = Skill("ShieldWall")._skillLevelData[0]._buffList[1];
        Assert.Equal(BuffType.AccumStatBuff, buff._buffType);
        Assert.Equal(StatusIndex.Critical, buff._statIndex);
        Assert.Equal(7f, buff._maxValue);

        // Removing row 1 leaves the accum buff as the only one, still showing MaxValue 7.
        Play("click " + Row + "#1/Remove");
        Assert.Single(Skill("ShieldWall")._skillLevelData[0]._buffList);
        Assert.Contains("MaxValue input=\"7\"", m_player.Show(Info + "BuffList"));
    }

    [Fact]
    public void TheConnectionSkillPanelListsSkillsOfTheChosenTypeAndThePickIsSet()
    {
        // The panel lists only skills of the chosen type, so NormalAttack appears only after the
        // type is set to None.
        Play("click " + Info + "ConnectionSkill");
        string panel = m_player.Show("SkillTool/ConnectionSkillPanel");
        Assert.Contains("ChainStrike [Button]\n        Label \"연속 베기\"", panel);
        Assert.Contains("ChainSpell", panel);
        Assert.DoesNotContain("NormalAttack", panel);
        Play("pick SkillTool/ConnectionSkillPanel/SkillType None");
        Assert.Contains("NormalAttack", m_player.Show("SkillTool/ConnectionSkillPanel"));

        // Clicking a skill closes the panel and sets it as ShieldWall's connection skill.
        Play("click SkillTool/ConnectionSkillPanel/DragPanel/ButtonList/ChainSpell");
        Assert.False(m_player.Find("SkillTool/ConnectionSkillPanel").activeSelf);
        Assert.Equal("ChainSpell", Skill("ShieldWall")._connectionSkill);
        Assert.Contains("연결스킬 : ChainSpell", m_player.Show(Info + "ConnectionSkillName"));
    }

    [Fact]
    public void SaveWritesTheSkillListThatTheGameLoadsBackWithTheEdits()
    {
        // Edits land at level 1 and, after LevelDown, at level 5, then everything is saved.
        Play("type " + Info + "LevelData/UseMana 99", "pick " + Row + "/AddStat/Status PhysicalAttack",
            "click " + Info + "LevelDown", "type " + Info + "LevelData/CoolTime 7", "click SkillTool/Save");
        string saved = File.ReadAllText(SkillFile);

        Restart("SkillToolScene");
        SkillScript skill = Skill("ShieldWall");
        Assert.Equal(99, skill._skillLevelData[0]._useMana);
        Assert.Equal(StatusIndex.PhysicalAttack, skill._skillLevelData[0]._buffList[0]._statIndex);
        Assert.Equal(7, skill._skillLevelData[4]._coolTime);
        // Untouched skills keep their values, and all 8 skills are still in the list.
        Assert.Equal(10, Skill("ChainSpell")._skillLevelData[4]._applyStatusValue);
        Assert.Equal(8, ScriptManager.Instance.GetSkillScriptList().Count);

        // Saving again with no edits writes a byte-identical file.
        Play("click SkillTool/Save");
        Assert.Equal(saved, File.ReadAllText(SkillFile));
    }

    [Fact]
    public void BlankApplyStatusValueAndConnectionTurnKeepTheirValuesAndTheLaterFieldsAreSaved()
    {
        // Two fields are typed blank before CameraZoom. They keep 5 and 2, and the later
        // CameraZoom of 3 still saves.
        Play("pick SkillTool/SkillList ChainSpell", "type " + Info + "LevelData/ApplyStatusValue",
            "type " + Info + "LevelData/ConnectionTurn", "type " + Info + "LevelData/CameraZoom 3", "click SkillTool/Save");

        SkillLevelData level = Skill("ChainSpell")._skillLevelData[0];
        Assert.Equal(5f, level._applyStatusValue);
        Assert.Equal(2, level._connectionTurn);
        Assert.Equal(3, level._cameraZoom);
        Assert.DoesNotContain("exception", Log);
    }

    [Fact]
    public void RemovingABuffKeepsTheUnsavedEditsOfTheForm()
    {
        // Row 2 is added, then the form is edited, then row 2 is removed. The removal must not
        // reset the typed UseMana or row 1's value.
        Play("pick " + Info + "BuffMessage Gen", "click " + Info + "AddBuff", "type " + Info + "LevelData/UseMana 99",
            "type " + Row + "#1/AddStat/Value 12", "click " + Row + "#2/Remove");

        Assert.Contains("UseMana input=\"99\"", m_player.Show(Info + "LevelData"));
        Assert.Contains("Value input=\"12\"", m_player.Show(Info + "BuffList"));
        Assert.Single(Skill("ShieldWall")._skillLevelData[0]._buffList);
    }

    [Fact]
    public void AddingABuffKeepsTheValuesTypedInTheRows()
    {
        // Values typed into row 1 survive the row list being rebuilt by AddBuff.
        Play("type " + Row + "/KeepTurn 5", "type " + Row + "/AddStat/Value 21", "pick " + Info + "BuffMessage Gen",
            "click " + Info + "AddBuff", "click SkillTool/Save");

        BuffData buff = Skill("ShieldWall")._skillLevelData[0]._buffList[0];
        Assert.Equal(5, buff._keepTurn);
        Assert.Equal(21f, buff._value);
    }

    [Fact]
    public void FieldsThatNoBuffPanelCoversSurviveASave()
    {
        // Adds MaxValue="9" to the Value="10" buff, a field the AddStat row does not show. The
        // edit and save must keep it.
        File.WriteAllText(SkillFile, File.ReadAllText(SkillFile).Replace("Value=\"10\" KeepTurn", "Value=\"10\" MaxValue=\"9\" KeepTurn"));
        Play("type " + Row + "/AddStat/Value 11", "click SkillTool/Save");

        Restart("SkillToolScene");
        BuffData buff = Skill("ShieldWall")._skillLevelData[0]._buffList[0];
        Assert.Equal(11f, buff._value);
        Assert.Equal(9f, buff._maxValue);
    }

    [Fact]
    public void AClearedFormShowsConnectionTurnZeroAndAnActionTypeThatExists()
    {
        m_player.Start("SkillToolScene");
        // A fresh form shows ConnectionTurn 0 and NormalAttack, one of 4 action types.
        Assert.Equal("ConnectionTurn input=\"0\"\n", m_player.Show(Info + "LevelData/ConnectionTurn"));
        Assert.Equal("ActionType popup=\"NormalAttack\" of 4\n", m_player.Show(Info + "ActionType"));

        // Picking ChainStrike and then no skill clears the form back to ConnectionTurn 0.
        Play("pick SkillTool/SkillList ChainStrike", "pick SkillTool/SkillList");
        Assert.Equal("ConnectionTurn input=\"0\"\n", m_player.Show(Info + "LevelData/ConnectionTurn"));
    }
}
