/*
 * Keeps the game clock as whole seconds counted from midnight of the install date, persists that
 * counter and the day count, and drives the regeneration timers. TimeData wraps a second count
 * with the arithmetic and comparisons every timer uses. TimerManager is a singleton:
 * FirstSettingAfterPlay creates the shop, myst and action-point timers plus one StaminaTimer per
 * unit, then SyncTimer rebuilds m_totalSecond from the wall clock and passes it to each timer.
 * UpdateOneSecond advances the counter, calls ProcessChangeDay when the day count grows and stores
 * the counter. IsCheckTime and lastSaveSecond let the timers tell when the counter is behind the
 * stored value.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// Stored through Util.SaveBinaryFormat under "CurrSecond" and read back by a cast in
/// LoadCurrSecond.
/// </summary>
[System.Serializable]
public struct TimeData
{
    /// <summary>
    /// Can be negative, since timers subtract stamps that may lie ahead of the current counter.
    /// </summary>
    private int m_seconds;

    public TimeData(int seconds)
    {
        m_seconds = seconds;
    }

    public static TimeData operator*(TimeData t1, int t2)
    {
        return new TimeData(t1.m_seconds * t2);
    }

    public static int operator/(TimeData t1, TimeData t2)
    {
        // Float division followed by an int cast truncates toward zero: 600 / 270 gives 2 and -20
        // / 270 gives 0.
        return (int)((float)t1.m_seconds / (float)t2.m_seconds);
    }

    public static TimeData operator+(TimeData t1, TimeData t2)
    {
        return new TimeData(t1.m_seconds + t2.m_seconds);
    }

    public static TimeData operator++(TimeData t1)
    {
        // The struct arrives as a copy, so only the returned value carries the change; C# assigns
        // that result back for x++ and x--, which is what the timers' countdown ticks rely on.
        t1.m_seconds = t1.m_seconds + 1;
        return t1;
    }

    public static TimeData operator--(TimeData t1)
    {
        t1.m_seconds = t1.m_seconds - 1;
        return t1;
    }

    public static TimeData operator-(TimeData t1, TimeData t2)
    {
        return new TimeData(t1.m_seconds - t2.m_seconds);
    }

    public static bool operator==(TimeData t1, int t2)
    {
        return t1.m_seconds == t2;
    }

    public override bool Equals(object t1)
    {
        // Compares seconds only; an argument that is not a boxed TimeData makes the cast throw.
        return m_seconds == ((TimeData)t1).m_seconds;
    }

    public override int GetHashCode()
    {
        return m_seconds;
    }

    public static bool operator!=(TimeData t1, int t2)
    {
        return !(t1.m_seconds == t2);
    }

    public static bool operator<=(TimeData t1, int t2)
    {
        return t1.m_seconds <= t2;
    }

    public static bool operator>=(TimeData t1, int t2)
    {
        return t1.m_seconds >= t2;
    }

    public static bool operator<(TimeData t1, int t2)
    {
        return t1.m_seconds < t2;
    }

    public static bool operator>(TimeData t1, int t2)
    {
        return t1.m_seconds > t2;
    }

    public static bool operator==(TimeData t1, TimeData t2)
    {
        return t1.m_seconds == t2.m_seconds;
    }

    public static bool operator!=(TimeData t1, TimeData t2)
    {
        return !(t1.m_seconds == t2.m_seconds);
    }

    public static bool operator<=(TimeData t1, TimeData t2)
    {
        return t1.m_seconds <= t2.m_seconds;
    }

    public static bool operator>=(TimeData t1, TimeData t2)
    {
        return t1.m_seconds >= t2.m_seconds;
    }

    public static bool operator<(TimeData t1, TimeData t2)
    {
        return t1.m_seconds < t2.m_seconds;
    }

    public static bool operator>(TimeData t1, TimeData t2)
    {
        return t1.m_seconds > t2.m_seconds;
    }

    public int hours
    {
        get
        {
            // Whole hours: 3725 seconds gives 1.
            return m_seconds / (60 * 60);
        }
    }

    public int minutes
    {
        get
        {
            // Minutes left after the whole hours are removed: 3725 gives (3725 - 3600) / 60 = 2.
            return (m_seconds - (hours * 60 * 60)) / 60;
        }
    }

    public int seconds
    {
        get
        {
            // Seconds within the minute: 3725 gives 5.
            return m_seconds % 60;
        }
    }

    /// <summary>
    /// 총 초단위를 얻어냅니다.
    /// </summary>
    public int totalSeconds
    {
        get
        {
            return m_seconds;
        }
        set
        {
            m_seconds = value;
        }
    }
}

public class TimerManager : FFMonoBehaviour
{
    /// <summary>
    /// Set by the first Awake only; later instances leave it unchanged.
    /// </summary>
    private static TimerManager instance;

    // 초기 설치 시간
    public System.DateTime m_firstInstallTime;
    
    // 현재 시간 (설치 후 경과 시간, 단위는 초)
    private TimeData m_totalSecond;
    /// <summary>
    /// The highest counter value written to "CurrSecond"; UpdateOneSecond writes again only once
    /// m_totalSecond passes it.
    /// </summary>
    private TimeData m_lastSaveSecond;

    // 스테미너 갱신 타이머
    private Dictionary<int, StaminaTimer> m_staminaTimerList = new Dictionary<int, StaminaTimer>();
    
    public static TimerManager Instance
    {
        get{ return instance; }
    }

    public override void Awake()
    {
        base.Awake();

        if (instance != null)
            return;

        instance = this;
    }
    
    // 데이터 저장
    public void GoogleSaveData(ref XmlDocument doc, ref XmlNode rootNode)
    {
        // A single "Timer" element holds the install date, the day count and the stored second as
        // string attributes.
        XmlElement entry = doc.CreateElement("Timer");

        entry.SetAttribute("InstallYear", "" + m_firstInstallTime.Year);
        entry.SetAttribute("InstallMonth", "" + m_firstInstallTime.Month);
        entry.SetAttribute("InstallDay", "" + m_firstInstallTime.Day);
        entry.SetAttribute("DurationDay", "" + _durationDay);
        // The stored second is written, falling back to the live counter when nothing is stored
        // yet.
        entry.SetAttribute("CurrSecond", "" + LoadCurrSecond().totalSeconds);

        rootNode.AppendChild(entry);
    }

    // 데이터 로드
    public void GoogleLoadData(XmlNode rootNode)
    {
        XmlNode node = rootNode.SelectSingleNode("Timer");

        // Used when the element lacks the matching install attribute.
        int installYear = 2015;
        int installMonth = 1;
        int installDay = 1;
        
        for (int i = 0; i < node.Attributes.Count; ++i)
        {
            XmlAttribute attr = node.Attributes[i];
            switch(attr.Name)
            {
                case "InstallYear":
                    installYear = int.Parse(attr.Value);
                break;

                case "InstallMonth":
                    installMonth = int.Parse(attr.Value);
                break;

                case "InstallDay":
                    installDay = int.Parse(attr.Value);
                break;

                case "DurationDay":
                    _durationDay = int.Parse(attr.Value);
                break;

                case "CurrSecond":
                    // Restores the stored second; when the attribute is absent, the earlier value
                    // stays.
                    m_lastSaveSecond.totalSeconds = int.Parse(attr.Value);
                break;

                default :
                    // Unknown attributes are logged and skipped, while int.Parse throws on a
                    // non-numeric value in the known ones.
                    Debug.LogError("No Name!!!");
                break;
            }
        }

        // Drops the dictionary entries only; the caller destroys the StaminaTimer components
        // before this with ResetStaminaTimer, which finds them through these entries.
        m_staminaTimerList.Clear();

        // Stored locally so that the next SyncTimer reads the loaded install date, day count and
        // second.
        m_firstInstallTime = new System.DateTime(installYear, installMonth, installDay);
        Util.SaveBinaryFormat("FirstInstallTime", m_firstInstallTime);
        Util.SaveBinaryFormat("DurationDay", _durationDay);
        SaveCurrSecond(m_lastSaveSecond);
    }

    public void FirstSettingAfterPlay()
    {
        // 디바이스에서 기억하고 있는 내용을 읽어와 최초 설치시간을 로드한다.
        // A second call replaces the timers of the first, as ResetStaminaTimer does.
        Destroy(refreshShopTimer);
        Destroy(cleanupTimer);
        Destroy(actionPointTimer);
        // All three timers have to exist before the SyncTimer call at the end, which calls
        // SyncTimer on each of them.
        refreshShopTimer = gameObject.AddComponent<RefreshShopTimer>();
        cleanupTimer = gameObject.AddComponent<SuppressionMystTimer>();
        actionPointTimer = gameObject.AddComponent<ActionPointTimer>();

        List<int> unitIndexList = UserInfo.Instance.teamData.LoadUnitList();
        for( int i = 0; i < unitIndexList.Count; ++i )
        {
            // Units that already have a timer are skipped, so Dictionary.Add never meets a
            // duplicate key here.
            if( m_staminaTimerList.ContainsKey(unitIndexList[i]) )
                continue;

            StaminaTimer staminaTimer = gameObject.AddComponent<StaminaTimer>();
            staminaTimer.SetUnitIndex(unitIndexList[i]);

            m_staminaTimerList.Add(unitIndexList[i], staminaTimer);
        }
        
        SyncTimer();
    }

    public void Reset()
    {
        // Forgets the entries only; the StaminaTimer components stay on the GameObject, unlike
        // with ResetStaminaTimer.
        m_staminaTimerList.Clear();
    }

    public override void UpdateOneSecond()
    {
        if (!UserInfo.Instance.IsSyncSaveData())
            return;

        System.DateTime currDate = System.DateTime.Now;
        // Whole days since midnight of the install date, truncated toward zero.
        int checkDay = (int)(currDate.Subtract(m_firstInstallTime).TotalDays);
        
        // Between syncs the counter advances by one per tick instead of re-reading the wall clock.
        m_totalSecond++;

        // The day-change handler fires once each time the day count grows, e.g. stored 4 and
        // checkDay 5.
        if (checkDay > _durationDay)
        {
            ProcessChangeDay(checkDay);
        }

        // When the counter is behind the stored second, the stored value is left alone until the
        // counter catches up.
        if (m_totalSecond > m_lastSaveSecond)
        {
            SaveCurrSecond(m_totalSecond);
            m_lastSaveSecond = m_totalSecond;
        }
    }

    // 실행시 시간정보 초기화
    public void SyncTimer()
    {
        System.DateTime currDate = System.DateTime.Now;

        object saveData = Util.LoadBinaryFormat("FirstInstallTime");
        if (saveData == null)
        {
            // On first run the install time is today's date at midnight, so the counter starts at
            // the seconds elapsed since then.
            m_firstInstallTime = new System.DateTime(currDate.Year, currDate.Month, currDate.Day);
            Util.SaveBinaryFormat("FirstInstallTime", m_firstInstallTime);
        }
        else
        {
            m_firstInstallTime = (System.DateTime)saveData;
        }

        saveData = Util.LoadBinaryFormat("DurationDay");
        if (saveData == null)
        {
            // On first run, with no stored day count, it starts at 0 and is persisted.
            _durationDay = 0;
            Util.SaveBinaryFormat("DurationDay", _durationDay);
        }
        else
        {
            _durationDay = (int)saveData;

            int checkDay = (int)(currDate.Subtract(m_firstInstallTime).TotalDays);
            // A stored count above 500000 resets to 0; if a VipTicket item is in use, checkDay is
            // saved as the ticket start day.
            if( _durationDay > 500000 )
            {
                _durationDay = 0;
                int vipTicket = UserInfo.Instance.playerData.GetUseItem(Util.ChangeFromItemNameToItemIndex("VipTicket"));
                if( vipTicket != 0 )
                {
                    UserInfo.Instance.playerData.SaveVipTicketStartDay(checkDay);
                }
            }

            // Days missed while the game was closed collapse into one ProcessChangeDay call with
            // the latest count.
            if (checkDay > _durationDay)
            {
                ProcessChangeDay(checkDay);
            }
        }
        
        // 2 days and 6 hours after the install midnight gives 2 × 86400 + 21600 = 194400.
        m_totalSecond = new TimeData((int)(currDate.Subtract(m_firstInstallTime).TotalSeconds));
        // Can exceed m_totalSecond when the wall clock reads earlier than at the last save;
        // IsCheckTime then returns false.
        m_lastSaveSecond = LoadCurrSecond();

        // Every timer is handed the same freshly computed counter, so their stamps and countdowns
        // share one time base.
        refreshShopTimer.SyncTimer(m_totalSecond);
        cleanupTimer.SyncTimer(m_totalSecond);
        actionPointTimer.SyncTimer(m_totalSecond);

        var enumerator = m_staminaTimerList.GetEnumerator();
        while (enumerator.MoveNext())
        {
            enumerator.Current.Value.SyncTimer(m_totalSecond);
        }
    }

    public void ProcessChangeDay( int durationDay )
    {
        // Callers check that the count grew; this method stores and persists whatever it is given.
        _durationDay = durationDay;

        Util.SaveBinaryFormat("DurationDay", _durationDay);

        UserInfo.Instance.playerData.CheckVipTicket( _durationDay );
        UserInfo.Instance.dungeonData.SetEnableTrainingReset(true);
        UserInfo.Instance.shopData.ResetRefresh();
        UserInfo.Instance.questData.enableResetDailyQuest = true;

        // Broadcast so that any listening panels can refresh their daily state.
        FFMonoBehaviourManager.Instance.SendEventActionMessage(ActionEventMessage.ChangeDay);
    }

    // unitIndex에 해당하는 스테미너 타이머를 얻는다.
    public StaminaTimer GetStaminaTimer(int unitIndex)
    {
        // Returns null for a unit without a timer, for example one not listed by LoadUnitList when
        // the timers were set up.
        if (!m_staminaTimerList.ContainsKey(unitIndex))
            return null;

        return m_staminaTimerList[unitIndex];
    }

    // unitIndex에 해당하는 스테미너 타이머를 추가한다.
    public void AddStaminaTimer(int unitIndex)
    {
        StaminaTimer timer = gameObject.AddComponent<StaminaTimer>();
        timer.SetUnitIndex(unitIndex);
        // A unit index that already has a timer makes Dictionary.Add throw an ArgumentException.
        m_staminaTimerList.Add(unitIndex, timer);
    }

    // 스테미너 타이머를 초기화 한다.
    public void ResetStaminaTimer()
    {
        foreach( StaminaTimer timer in m_staminaTimerList.Values )
        {
            Destroy(timer);
        }

        // Cleared after the components are destroyed, so the dictionary keeps no entries pointing
        // at destroyed timers.
        m_staminaTimerList.Clear();
    }

    public bool IsCheckTime()
    {
        TimeData saveData = LoadCurrSecond();
        // A counter of 1000 against a stored 1030 gives false; equal values give true.
        if (m_totalSecond < saveData)
            return false;

        return true;
    }

    #region GetSet
    public RefreshShopTimer refreshShopTimer { get; set; }          // 상점의 갱신과 관련된 시간을 기억하는 타이머
    public SuppressionMystTimer cleanupTimer { get; set; }          // 신비한 세계의 소탕과 관련된 시간을 기억하는 타이머
    public ActionPointTimer actionPointTimer { get; set; }          // 실제로 배틀을 할 수 있는 행동력에 관련된 타이머

    public TimeData lastSaveSecond
    {
        get { return m_lastSaveSecond; }
    }

    public TimeData totalSecond
    {
        get { return m_totalSecond; }
    }

    public int _durationDay { get; set; }         // 단위는 Day

    #endregion

    #region Save & Load Current Second
    public void SaveCurrSecond(TimeData saveData)
    {
        Util.SaveBinaryFormat("CurrSecond", saveData);
    }

    public TimeData LoadCurrSecond()
    {
        object saveData = Util.LoadBinaryFormat("CurrSecond");
        // With nothing stored the live counter is returned, so IsCheckTime is true on first run.
        if (saveData == null)
            return m_totalSecond;

        return (TimeData)saveData;
    }
    #endregion  
}
