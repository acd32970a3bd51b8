/*
 * Moves one of the attacker's hands from the pose the previous trail step left it in to this
 * step's target pose, as the timeline value runs up to this step's value. Two helper objects hold
 * the start and target poses. DirectionStart finds the previous step and copies its target as the
 * start, and IsStart holds this step until that one has ended. ProcessPlay interpolates and snaps
 * to the target when the value reaches m_value, while EditDirection and SetTrailDirection record
 * the target pose.
 */
using UnityEngine;
using System.Collections.Generic;

public class TrailDirection : DirectionBasic
{
    public GameObject m_handObject;
    /// <summary>
    /// Both pose objects are created with each instance and removed only by Release.
    /// </summary>
    GameObject m_prevObject = new GameObject("TrailPrev");
    public GameObject m_targetObject = new GameObject("TrailTarget");

    /// <summary>
    /// Normalized progress stored by the last ProcessPlay.
    /// </summary>
    float m_currTime = 0.0f;

    bool m_lHand;
    TrailDirection m_prevDirection;

    public override void Release()
    {
        GameObject.Destroy(m_prevObject);
        GameObject.Destroy(m_targetObject);
    }

    public override void DirectionStart()
    {
        base.DirectionStart();

        SkillManager.Instance.m_attacker.SetTrail(m_lHand);

        if( m_lHand )
        {
            m_handObject = SkillManager.Instance.m_attacker.m_lHand;
        }
        else
        {
            m_handObject = SkillManager.Instance.m_attacker.m_rHand;
        }

        SetPrevDirection(null);
        // In the direction editor the steps are the editor's keys.
        List<DirectionBasic> directionList = SDToolControllerPanel.Instance
            ? SDToolControllerPanel.Instance.m_directionList.ConvertAll(info => info._basic)
            : SkillDirectionManager.Instance.m_directionList;
        bool find = false;
        // Searches backwards; only steps of the same hand placed before this one in the list are
        // considered, and the nearest of them becomes the previous step.
        for (int i = directionList.Count - 1; i >= 0; -- i)
        {
            if( directionList[i].GetDirectionIndex() != GetDirectionIndex() )
            {
                continue;
            }
            if( directionList[i] == this )
            {
                find = true;
                continue;
            }

            if( find == false )
            {
                continue;
            }

            // The cast relies on every step with this direction index being a TrailDirection.
            SetPrevDirection((TrailDirection)directionList[i]);
            break;
        }
        m_currTime = 0.0f;
    }

    public override bool IsStart(float value)
    {
        // The value is not used; only the previous step's end state decides.
        if( m_prevDirection == null || m_prevDirection.IsEnd() )
        {
            return true;
        }
        return false;
    }

    public void SetTrailDirection( bool lHand
                                 , GameObject targetTransform )
    {
        m_lHand = lHand;
        // Only the local pose of the given object is copied; the object itself is not kept.
        m_targetObject.transform.localPosition = targetTransform.transform.localPosition;
        m_targetObject.transform.localScale = targetTransform.transform.localScale;
        m_targetObject.transform.localRotation = targetTransform.transform.localRotation;
    }

    public override void EditDirection()
    {
        if( m_lHand )
        {
            m_handObject = SDToolScene.Instance.m_attacker.m_lHand;
        }
        else
        {
            m_handObject = SDToolScene.Instance.m_attacker.m_rHand;
        }
        // The slider position becomes this step's end value, and the hand's current pose becomes
        // its target.
        m_value = SDToolControllerPanel.Instance.m_effectSlider.value;

        m_targetObject.transform.localPosition = m_handObject.transform.localPosition;
        m_targetObject.transform.localScale = m_handObject.transform.localScale;
        m_targetObject.transform.localRotation = m_handObject.transform.localRotation;
    }

    public void SetPrevDirection( TrailDirection direction )
    {
        m_prevDirection = direction;

        if( direction == null )
        {
            // With no previous step the start pose is the local origin, unrotated, at scale 0.1.
            m_prevObject.transform.localPosition = Vector3.zero;
            m_prevObject.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
            m_prevObject.transform.localRotation = Quaternion.identity;
            return;
        }

        m_prevDirection = direction;
        // This is a snapshot: later edits to the previous step's target reach this step only on
        // the next call.
        m_prevObject.transform.localPosition = direction.m_targetObject.transform.localPosition;
        m_prevObject.transform.localScale = direction.m_targetObject.transform.localScale;
        m_prevObject.transform.localRotation = direction.m_targetObject.transform.localRotation;
    }

    public override void ShowInfo()
    {
        if (m_lHand)
        {
            m_handObject = SDToolScene.Instance.m_attacker.m_lHand;
        }
        else
        {
            m_handObject = SDToolScene.Instance.m_attacker.m_rHand;
        }
        // Puts the target pose on the tool scene's hand so it can be seen, then logs it.
        m_handObject.transform.localPosition = m_targetObject.transform.localPosition;
        m_handObject.transform.localRotation = m_targetObject.transform.localRotation;
        m_handObject.transform.localScale = m_targetObject.transform.localScale;

        Debug.Log(string.Format("position : {0}", m_handObject.transform.localPosition));
        Debug.Log(string.Format("Rotate : {0}", m_handObject.transform.localRotation));
        Debug.Log(string.Format("Scale : {0}", m_handObject.transform.localScale));
    }

    public override void Play()
    {
        m_handObject.transform.localPosition = m_targetObject.transform.localPosition;
        m_handObject.transform.localRotation = m_targetObject.transform.localRotation;
        m_handObject.transform.localScale = m_targetObject.transform.localScale;
    }

    public override void ProcessPlay(float value)
    {
        float endVal = m_value;
        float currVal = value;
        
        if( m_prevDirection != null )
        {
            endVal = m_value - m_prevDirection.GetValue();
            currVal -= m_prevDirection.GetValue();
        }

        // Progress within this step: with the previous step at 0.2, m_value at 0.6 and value at
        // 0.4, it is (0.4 - 0.2) / (0.6 - 0.2) = 0.5. Vector3.Lerp and Quaternion.Lerp clamp it to
        // the range 0 to 1.
        float currTime = currVal / endVal;

        m_currTime = currTime;

        // A component that is equal in both poses is left alone, so the hand keeps whatever other
        // code set for it.
        if( m_prevObject.transform.localPosition != m_targetObject.transform.localPosition )
        {
            m_handObject.transform.localPosition = Vector3.Lerp(m_prevObject.transform.localPosition, m_targetObject.transform.localPosition, m_currTime);
        }

        if( m_prevObject.transform.localRotation != m_targetObject.transform.localRotation )
        {
            m_handObject.transform.localRotation = Quaternion.Lerp(m_prevObject.transform.localRotation, m_targetObject.transform.localRotation, m_currTime);
        }

        if( m_prevObject.transform.localScale != m_targetObject.transform.localScale )
        {
            m_handObject.transform.localScale = Vector3.Lerp(m_prevObject.transform.localScale, m_targetObject.transform.localScale, m_currTime);
        }

        // The interpolation above still runs after the cue has ended.
        if (m_end)
        {
            return;
        }

        if( value < m_value )
        {
            return;
        }

        m_end = true;

        // Snaps the hand exactly onto the target once the value reaches m_value.
        Play();
    }

    public override void DirectionEnd()
    {
        // The pose objects stay, for the editor plays its keys again; Release destroys them.
        base.DirectionEnd();
    }
}
