/*
 * Adds one myst stage to the dungeon data every 7200 seconds until IsMaxMystStage reports the
 * maximum. It uses the same countdown, stamp and m_isFull pattern as the other regeneration
 * timers, stamping through SetLastSuppressionTime. SyncTimer credits the stages earned while
 * closed, clamped to the number still missing, and grants each one with its own AddStage call.
 */
using UnityEngine;

public class SuppressionMystTimer : TimerObject
{
    public override void Awake()
    {
        base.Awake();
        m_recoveryTime = new TimeData(7200);
    }

    public override void UpdateOneSecond()
    {
        if (!UserInfo.Instance.IsSyncSaveData())
            return;
        
        // 최대치면 필요없다
        if (UserInfo.Instance.dungeonData.IsMaxMystStage())
        {
            // Raising m_isFull here makes the next tick below maximum restart a full cycle instead
            // of continuing an old countdown.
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
                UserInfo.Instance.dungeonData.SetLastSuppressionTime(TimerManager.Instance.totalSecond);
            }
            else
            {
                // When the counter is behind the stored second, the gap is added to the cycle and
                // the stamp is taken at lastSaveSecond.
                m_elapsedTime = m_recoveryTime + (TimerManager.Instance.lastSaveSecond - TimerManager.Instance.totalSecond);
                UserInfo.Instance.dungeonData.SetLastSuppressionTime(TimerManager.Instance.lastSaveSecond);
            }
        }

        // 스테이지 1 증가 (회복시간 주기)
        m_elapsedTime--;
        if (m_elapsedTime <= 0)
        {
            m_elapsedTime = m_recoveryTime;
            UserInfo.Instance.dungeonData.AddStage();
            UserInfo.Instance.dungeonData.SetLastSuppressionTime(TimerManager.Instance.totalSecond);
        }
    }

    public override void SyncTimer(TimeData currTime)
    {
        TimeData elapsedTime = currTime - UserInfo.Instance.dungeonData.lastMystSuppressionTime;

        if ( elapsedTime < 0 )
        {
            // A stamp later than currTime gives a negative elapsedTime, so the countdown becomes
            // longer than 7200.
            m_elapsedTime = m_recoveryTime - elapsedTime;
        }
        else
        {
            // The number of stages still missing, used as the upper bound for offline credit.
            int maxNumMyst = UserInfo.Instance.dungeonData.maxNumMyst - UserInfo.Instance.dungeonData.currNumMyst;
            int recoveryCount = elapsedTime / m_recoveryTime;

            // 최대치를 채우기 위해 같거나 많이 회복받아야 하는 경우 조건에 충족되었다면, 그만큼 추가해주고 남는 타이머 갱신.
            if (recoveryCount >= maxNumMyst )
            {
                // 15000 elapsed gives 2 cycles, but with only 1 stage missing the credit is cut to
                // 1, the stamp jumps to currTime and the timer goes full.
                recoveryCount = maxNumMyst;
                UserInfo.Instance.dungeonData.SetLastSuppressionTime(currTime);
                m_elapsedTime = m_recoveryTime;
                m_isFull = true;
            }
            else
            {
                // The stamp advances by whole cycles only, so 9000 elapsed moves it by 7200 and
                // leaves 7200 - 1800 = 5400 on the countdown.
                UserInfo.Instance.dungeonData.AddLastSuppressionTime(m_recoveryTime * recoveryCount);
                m_elapsedTime = m_recoveryTime - (elapsedTime - m_recoveryTime * recoveryCount);
            }

            // Both branches grant stages here, one AddStage per credited cycle; a count of 0 adds
            // nothing.
            for( int i = 0; i < recoveryCount; ++i )
            {
                UserInfo.Instance.dungeonData.AddStage();
            }
        }
    }
}
