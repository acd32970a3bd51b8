/// <summary>
/// One value for each stat.
/// </summary>
public class UnitStatusData
{
    float[] m_statValue = new float[(int)StatusIndex.Max];

    public float GetStatValue(StatusIndex index)
    {
        return m_statValue[(int)index];
    }

    public void SetStatValue(StatusIndex index, float value)
    {
        m_statValue[(int)index] = value;
    }
}
