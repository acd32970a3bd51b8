using UnityEngine;

/// <summary>
/// Base for countdown timers; m_elapsedTime counts down the seconds to the next recovery tick.
/// </summary>
public class TimerObject : FFMonoBehaviour
{
    protected bool m_isFull;
    protected TimeData m_elapsedTime;      // 현재 경과한 시간
    protected TimeData m_recoveryTime;     // 회복 시간

    public virtual void SyncTimer(TimeData currSecond)
    {
    }

    /// <summary>
    /// 지금 시간이 얼마나인가
    /// 가득 찬 상태라면 0을 돌려준다.
    /// </summary>
    public virtual TimeData GetCurrTime()
    {
        if (m_isFull)
            return new TimeData(0);
        
        return m_elapsedTime;
    }
}
