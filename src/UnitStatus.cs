/// <summary>
/// The stats of one unit as Util.CalcStatus works them out from the balance table.
/// </summary>
public class UnitStatus
{
    public UnitScript _unitScript;
    UnitStatusData m_statusData = new UnitStatusData();

    public void SetStatusData(UnitStatusData statusData)
    {
        m_statusData = statusData;
    }

    public float GetStatusValue(StatusIndex index)
    {
        return m_statusData.GetStatValue(index);
    }
}
