/*
 * Regenerates one unit's stamina by 1 every 90 seconds while it is below that unit's maximum. It
 * reads the unit's save data and stamps it through teamData. TimerManager creates one instance per
 * unit and calls SetUnitIndex before SyncTimer. SyncTimer credits the cycles that passed while
 * closed, and UpdateOneSecond ticks the countdown each second after save data is synced. A unit
 * with no save data leaves the timer idle, and GetMaxTime returns 0 for it.
 */
using UnityEngine;

public class StaminaTimer : TimerObject
{
    /// <summary>
    /// Stays 0 until SetUnitIndex runs; every save-data lookup in this class uses it.
    /// </summary>
    private int m_unitIndex;
    
    public override void Awake()
    {
        base.Awake();
        m_recoveryTime = new TimeData(90);
    }

    public override void UpdateOneSecond()
    {
        if (!UserInfo.Instance.IsSyncSaveData())
            return;

        UnitSaveData saveData = UserInfo.Instance.teamData.GetTeamMateByUnitIndex(m_unitIndex);
        if (saveData == null)
            return;

        // At maximum, m_isFull is raised so that the first tick after stamina drops starts a fresh
        // 90-second cycle instead of using a leftover countdown.
        if (saveData._currStamina >= saveData._maxStamina)
        {
            m_isFull = true;
            return;
        }

        // 갭 스테미너가 가득차다가 안찬 상태에서 시간을 체크해주는 과정
        if (m_isFull)
        {
            m_isFull = false;
            if (TimerManager.Instance.IsCheckTime())
            {
                m_elapsedTime = m_recoveryTime;
                UserInfo.Instance.teamData.SetLastStaminaTime(m_unitIndex, TimerManager.Instance.totalSecond);
            }
            else
            {
                // When the counter is behind the stored second, the cycle is lengthened by the
                // gap: stored 1010 with counter 1000 gives 90 + 10 = 100, stamped at 1010.
                m_elapsedTime = m_recoveryTime + (TimerManager.Instance.lastSaveSecond - TimerManager.Instance.totalSecond);
                UserInfo.Instance.teamData.SetLastStaminaTime(m_unitIndex, TimerManager.Instance.lastSaveSecond);
            }
        }

        // 스테미너 1 증가 (스테미너 회복시간 스테미너 회복시간주기)
        m_elapsedTime--;
        if (m_elapsedTime <= 0)
        {
            m_elapsedTime = m_recoveryTime;
            UserInfo.Instance.teamData.AddStamina(m_unitIndex, 1);
            UserInfo.Instance.teamData.SetLastStaminaTime(m_unitIndex, TimerManager.Instance.totalSecond);
        }
    }

    public void SetUnitIndex(int unitIndex)
    {
        m_unitIndex = unitIndex;
    }

    public override void SyncTimer(TimeData currTime)
    {
        UnitSaveData unitSaveData = UserInfo.Instance.teamData.GetTeamMateByUnitIndex(m_unitIndex);
        if (unitSaveData == null)
            return;

        TimeData elapsedTime = currTime - unitSaveData.lastStaminaTime;

        // A stamp later than currTime gives a negative elapsedTime, so the countdown becomes 90
        // plus that gap, e.g. -15 gives 105.
        if ( elapsedTime < 0 )
        {
            m_elapsedTime = m_recoveryTime - elapsedTime;
        }
        else
        {
            int maxStamina = unitSaveData.maxStamina - unitSaveData.currStamina;
            // Only whole cycles count: 200 seconds gives 2, with 20 seconds left over.
            int recoveryCount = elapsedTime / m_recoveryTime;

            // 최대 스테미너를 채우기 위해 같거나 많이 회복받아야 하는 경우 조건에 충족되었다면, 그만큼 추가해주고 남는 타이머 갱신.

            if (recoveryCount >= maxStamina)
            {
                // 스테미너 100 증가
                UserInfo.Instance.teamData.RecoveryStamina(m_unitIndex, 100);
                // When the cycles cover the missing stamina, RecoveryStamina is called with 100
                // instead of the cycle count. The stamp then jumps to currTime and the timer goes
                // full.
                UserInfo.Instance.teamData.SetLastStaminaTime(m_unitIndex, currTime);

                m_elapsedTime = m_recoveryTime;
                m_isFull = true;
            }
            else
            {
                // 스테미너 증가
                UserInfo.Instance.teamData.AddStamina(m_unitIndex, recoveryCount);
                UserInfo.Instance.teamData.AddLastStaminaTime(m_unitIndex, m_recoveryTime * recoveryCount);
                // 200 elapsed with 5 missing adds 2 stamina, moves the stamp by 180 and leaves 90
                // - 20 = 70 on the countdown.
                m_elapsedTime = m_recoveryTime - (elapsedTime - m_recoveryTime * recoveryCount);
            }
        }
    }

    public TimeData GetMaxTime()
    {
        UnitSaveData unitSaveData = UserInfo.Instance.teamData.GetTeamMateByUnitIndex(m_unitIndex);
        if (unitSaveData == null)
            return new TimeData( 0 );

        if( unitSaveData._currStamina >= unitSaveData._maxStamina )
            return new TimeData( 0 );
        

        // 4 missing with 30 seconds left on the current cycle gives 30 + 3 × 90 = 300.
        return m_elapsedTime + m_recoveryTime * (unitSaveData._maxStamina - unitSaveData._currStamina - 1);
    }

    public void ResetTime()
    {
        UserInfo.Instance.teamData.SetLastStaminaTime(m_unitIndex, TimerManager.Instance.totalSecond);
        // Restarts a full 90-second cycle and stamps the unit with the current counter value.
        m_elapsedTime = m_recoveryTime;
    }
}
