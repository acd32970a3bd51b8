/*
 * Runs up to two skill event scripts, one for the attacker and one for the defender, looked up by
 * name when the cue is set. Play starts both scripts, and ProcessPlay advances them with the same
 * value. The cue finishes once every present script reports its end, and DirectionEnd then lets
 * them settle.
 */
using UnityEngine;

public class EventDirection : DirectionBasic
{
    public string m_attackerEventName;
    public string m_defenderEventName;

    BasicSkillEvent m_attackerEvent;
    BasicSkillEvent m_defenderEvent;

    public void SetEventDirection(string attackerEventName
                                , string defenderEventName)
    {
        m_attackerEventName = attackerEventName;
        // An empty name leaves that side without a script, which the other methods treat as
        // already finished.
        if( m_attackerEventName != string.Empty )
        {
            m_attackerEvent = ScriptManager.Instance.GetSkillEventScript(m_attackerEventName);
        }

        m_defenderEventName = defenderEventName;
        if (m_defenderEventName != string.Empty)
        {
            m_defenderEvent = ScriptManager.Instance.GetSkillEventScript(m_defenderEventName);
        }
    }

    public override void ShowInfo()
    {
        Debug.Log(string.Format("Attacker Event : {0}", m_attackerEventName));
        Debug.Log(string.Format("Defender Event : {0}", m_defenderEventName));
    }

    public override void Play()
    {
        if( m_attackerEvent != null )
        {
            m_attackerEvent.StartEffect();
        }

        if( m_defenderEvent != null )
        {
            m_defenderEvent.StartEffect();
        }
    }

    public override void ProcessPlay(float value)
    {
        if (m_end)
        {
            return;
        }

        // A side with no script counts as ended, so a cue that has neither script finishes on its
        // first tick.
        bool attackerEnd = true;
        bool defenderEnd = true;

        if (m_attackerEvent != null)
        {
            m_attackerEvent.UpateFrame(value);
            attackerEnd = m_attackerEvent.IsEnd();
        }

        if (m_defenderEvent != null)
        {
            m_defenderEvent.UpateFrame(value);
            defenderEnd = m_defenderEvent.IsEnd();
        }

        if (attackerEnd && defenderEnd)
        {
            m_end = true;
        }
    }

    public override void DirectionEnd()
    {
        // FinalSetting runs after the base end handling, once per side that has a script, and only
        // after a play: a cue that has not played (the editor ends its keys before each preview)
        // has nothing to settle.
        bool played = m_play;
        base.DirectionEnd();
        if( played == false )
        {
            return;
        }

        if( m_attackerEvent != null )
        {
            m_attackerEvent.FinalSetting();
        }

        if( m_defenderEvent != null )
        {
            m_defenderEvent.FinalSetting();
        }
    }
}
