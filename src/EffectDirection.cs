/*
 * Spawns a named effect prefab under a holder object and places that holder at the attacker, the
 * defender or the attacker's weapon. It either copies the target's pose once or parents the holder
 * to the target so the effect follows it. SetEffectDirection must run before Play, since Play uses
 * the holder that it creates. The cue counts as finished once the clone no longer exists, and the
 * holder lives until Release.
 */
using UnityEngine;

public class EffectDirection : DirectionBasic
{
    /// <summary>
    /// Holder that the clone is parented under; SetEffectDirection creates it once and only Release
    /// destroys it.
    /// </summary>
    public GameObject m_effectPosObject;
    public string m_effectName;
    public EffectAttachIndex m_attachIndex;
    public Vector3 m_localPos;

    /// <summary>
    /// The clone made by the last Play; null when the prefab was not found.
    /// </summary>
    GameObject m_effect;

    public override void Release()
    {
        GameObject.Destroy(m_effectPosObject);
    }

    /// <summary>
    /// A second call keeps the existing holder and its first name; only the attach index, effect
    /// name and offset change.
    /// </summary>
    public void SetEffectDirection( EffectAttachIndex index
                                  , string effectName
                                  , Vector3 localPos)
    {
        m_attachIndex = index;

        if( m_effectPosObject == null )
        {
            m_effectPosObject = new GameObject("EffectPos");
            m_effectPosObject.name = effectName;
        }

        m_effectName = effectName;
        m_localPos = localPos;
    }

    public override void ShowInfo()
    {
        Debug.Log(string.Format("Effect : {0}", m_effectName));
    }

    public override void Play()
    {
        // The clone is parented to the holder, so destroying the holder in Release also removes
        // the effect.
        m_effect = ResourceManager.Instance.ClonePrefab(m_effectName);

        if (m_effect == null)
        {
            Debug.Log(string.Format("Not Find Effect = [{0}]", m_effectName));
            return;
        }

        m_effect.transform.parent = m_effectPosObject.transform;
        // The effect sits at its offset from the attach point, turned with it.
        m_effect.transform.localPosition = m_localPos;
        m_effect.transform.localRotation = Quaternion.identity;

        // Cases without "Attach" copy the target's pose into the holder once, so the effect stays
        // where it started. The Attach cases reparent the holder and zero its local pose, so it
        // moves with the target.
        switch ( m_attachIndex )
        {
            case EffectAttachIndex.Attacker:
                m_effectPosObject.transform.localPosition = SkillManager.Instance.m_attacker.modelPos;
                m_effectPosObject.transform.rotation = SkillManager.Instance.m_attacker.m_transform.rotation;
                break;
            case EffectAttachIndex.Defender:
                // With no defender the holder keeps the pose it already had.
                if (SkillManager.Instance.m_defender)
                {
                    m_effectPosObject.transform.localPosition = SkillManager.Instance.m_defender.modelPos;
                    m_effectPosObject.transform.rotation = SkillManager.Instance.m_defender.m_transform.rotation;
                }
                break;
            case EffectAttachIndex.Weapon:
                Transform weapon = Util.GetTransformByName(SkillManager.Instance.m_attacker.m_transform, "weapon_dummy");
                // If the lookup finds no weapon_dummy, the holder keeps the pose it already had.
                if ( weapon )
                {
                    m_effectPosObject.transform.localPosition = weapon.position;
                    m_effectPosObject.transform.rotation = weapon.rotation;
                }
                break;
            case EffectAttachIndex.AttackerAttach:
                m_effectPosObject.transform.parent = SkillManager.Instance.m_attacker.m_transform;
                m_effectPosObject.transform.localPosition = Vector3.zero;
                m_effectPosObject.transform.localRotation = Quaternion.identity;
                break;
            case EffectAttachIndex.DefenderAttach:
                if (SkillManager.Instance.m_defender)
                {
                    m_effectPosObject.transform.parent = SkillManager.Instance.m_defender.m_transform;
                }
                // These run even without a defender, so the holder is zeroed under whatever parent
                // it already has.
                m_effectPosObject.transform.localPosition = Vector3.zero;
                m_effectPosObject.transform.localRotation = Quaternion.identity;
                break;
            case EffectAttachIndex.WeaponAttach:
                Transform trans = Util.GetTransformByName(SkillManager.Instance.m_attacker.m_transform, "weapon_dummy");
                if (trans)
                {
                    m_effectPosObject.transform.parent = trans;
                    m_effectPosObject.transform.localPosition = Vector3.zero;
                    m_effectPosObject.transform.localRotation = Quaternion.identity;
                }
                break;
            default:
                Debug.Log(string.Format("Invalid Effect={0}", m_attachIndex));
                break;
        }
    }

    public override void ProcessPlay(float value)
    {
        if (m_end)
        {
            return;
        }

        // Unity reports a destroyed object as equal to null, so the cue ends once the clone is
        // destroyed. It also ends on the first tick when Play found no prefab.
        if (m_effect == null)
        {
            m_end = true;
        }
    }

    // Only the effect goes; the holder stays, for the editor plays its keys again, until Release.
    public override void DirectionEnd()
    {
        GameObject.Destroy(m_effect);
    }
}
