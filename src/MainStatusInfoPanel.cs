using UnityEngine;

/// <summary>
/// The main stats of the unit shown on the info panel, at its saved level and grade (a unit with no
/// save data at its start level and grade): one label a stat of m_statIndex.
/// </summary>
public class MainStatusInfoPanel : MonoBehaviour
{
    public StatusIndex[] m_statIndex;
    public CustomLabel[] m_statLabel;

    public void SetBattleStat(int unitIndex)
    {
        UnitScript unitScript = ScriptManager.Instance.GetUnitScript(unitIndex);
        UnitSaveData saveData = UserInfo.Instance.teamData.GetTeamMateByUnitIndex(unitIndex);
        int level = saveData != null ? saveData.level : unitScript._startLevel;
        int grade = saveData != null ? saveData.grade : unitScript._startGrade;

        UnitStatus status = Util.CalcStatus(null, TeamIndex.PLAYER, unitIndex, level, grade);
        for (int i = 0; i < m_statIndex.Length; ++i)
            m_statLabel[i].SetTextArgument("{0} {1}", Util.StatusIndexToString(m_statIndex[i]), Util.Lower(status.GetStatusValue(m_statIndex[i])));
    }
}
