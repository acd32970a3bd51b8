/*
 * Counts down 7200 seconds toward enabling the shop refresh and stamps that moment in the shop
 * save data. While refresh is already enabled, the countdown pauses. SyncTimer sets the countdown
 * from the stored stamp at start-up, and ResetTime restarts the cycle from the current second.
 */
using UnityEngine;

public class RefreshShopTimer : TimerObject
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

        ShopSaveData saveData = UserInfo.Instance.shopData.GetShopSaveData();
        if (saveData.enableRefresh)
            return;

        m_elapsedTime--;
        if (m_elapsedTime <= 0)
        {
            m_elapsedTime = m_recoveryTime;
            UserInfo.Instance.shopData.SetEnableRefresh(true);

            // When IsCheckTime reports the counter behind the stored second, the stamp uses
            // lastSaveSecond instead of totalSecond.
            if (TimerManager.Instance.IsCheckTime())
            {
                UserInfo.Instance.shopData.SetLastRefreshTime(TimerManager.Instance.totalSecond);
            }
            else
            {
                UserInfo.Instance.shopData.SetLastRefreshTime(TimerManager.Instance.lastSaveSecond);
            }
        }
    }

    public override void SyncTimer(TimeData currTime)
    {
        ShopSaveData saveData = UserInfo.Instance.shopData.GetShopSaveData();
        TimeData elapsedTime = currTime - saveData.lastRefreshShopTime;

        if (elapsedTime >= m_recoveryTime)
        {
            UserInfo.Instance.shopData.SetEnableRefresh(true);
            m_elapsedTime = m_recoveryTime;
            UserInfo.Instance.shopData.SetLastRefreshTime(currTime);
            
        }
        else
        {
            // A stamp later than currTime makes elapsedTime negative, giving a countdown longer
            // than 7200.
            m_elapsedTime = m_recoveryTime - elapsedTime;
        }
    }

    public void ResetTime()
    {
        UserInfo.Instance.shopData.SetLastRefreshTime(TimerManager.Instance.totalSecond);
        // Restarts a full two-hour cycle from the current counter value.
        m_elapsedTime = m_recoveryTime;
    }
}
