/*
 * Regenerates the player's action points by one every 270 seconds while they are below the
 * maximum. It keeps a countdown in m_elapsedTime and stamps the last regeneration in
 * playerData.lastActionPointTime. SyncTimer runs first and credits the whole cycles that passed
 * while the game was closed. After that, UpdateOneSecond ticks the countdown once save data is
 * synced, and GetMaxTime turns the countdown into seconds until full.
 */
using UnityEngine;

public class ActionPointTimer : TimerObject
{
    public override void Awake()
    {
        base.Awake();
        m_recoveryTime = new TimeData(270);
    }

    public override void UpdateOneSecond()
    {
        if (!UserInfo.Instance.IsSyncSaveData())
            return;

        // At maximum the countdown stops and m_isFull is raised, so the first tick after points
        // drop restarts a fresh cycle.
        if (UserInfo.Instance.playerData.IsMaxActionPoint())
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
                UserInfo.Instance.playerData.lastActionPointTime = TimerManager.Instance.totalSecond;
            }
            else
            {
                // When the counter is behind the stored second, the countdown is stretched by the
                // gap: lastSaveSecond 1030 with totalSecond 1000 gives 270 + 30 = 300.
                m_elapsedTime = m_recoveryTime + (TimerManager.Instance.lastSaveSecond - TimerManager.Instance.totalSecond);
                UserInfo.Instance.playerData.lastActionPointTime = TimerManager.Instance.lastSaveSecond;
            }
        }

        // 행동력 1 증가 (회복시간 주기)
        m_elapsedTime--;
        if (m_elapsedTime <= 0)
        {
            m_elapsedTime = m_recoveryTime;
            UserInfo.Instance.invenData.ChangeActionPoint(1);
            UserInfo.Instance.playerData.lastActionPointTime = TimerManager.Instance.totalSecond;
        }
    }

    public override void SyncTimer(TimeData currTime)
    {
        TimeData elapsedTime = currTime - UserInfo.Instance.playerData.lastActionPointTime;

        if (elapsedTime < 0)
        {
            // Here elapsedTime is negative, so the countdown grows: -20 gives 270 + 20 = 290.
            m_elapsedTime = m_recoveryTime - elapsedTime;
        }
        else
        {
            int maxStamina = UserInfo.Instance.playerData.maxActionPoint - UserInfo.Instance.invenData.actionPoint;
            // Only whole cycles count (600 seconds gives 2). When they cover the missing points,
            // which is always the case when none are missing, the points refill and the timer goes
            // full.
            int recoveryCount = elapsedTime / m_recoveryTime;

            // 최대 스테미너를 채우기 위해 같거나 많이 회복받아야 하는 경우 조건에 충족되었다면, 그만큼 추가해주고 남는 타이머 갱신.
            if (recoveryCount >= maxStamina)
            {
                // 행동력 최대치로 회복
                UserInfo.Instance.invenData.RefillActionPoint();
                UserInfo.Instance.playerData.lastActionPointTime = currTime;

                m_elapsedTime = m_recoveryTime;
                m_isFull = true;
            }
            else
            {
                // 행동력 증가
                UserInfo.Instance.invenData.ChangeActionPoint(recoveryCount);
                // The stamp advances by whole cycles only, so the leftover seconds carry into the
                // countdown: 600 elapsed moves the stamp by 540 and leaves 270 - 60 = 210.
                UserInfo.Instance.playerData.lastActionPointTime += m_recoveryTime * recoveryCount;
                m_elapsedTime = m_recoveryTime - (elapsedTime - m_recoveryTime * recoveryCount);
            }
        }
    }

    public TimeData GetMaxTime()
    {
        if (UserInfo.Instance.playerData.IsMaxActionPoint())
            return new TimeData(0);


        // The current cycle plus one full cycle for each further missing point: with 3 missing and
        // 100 left, 100 + 540 = 640.
        return m_elapsedTime + (m_recoveryTime * (UserInfo.Instance.playerData.maxActionPoint - UserInfo.Instance.invenData.actionPoint - 1));
    }
}
