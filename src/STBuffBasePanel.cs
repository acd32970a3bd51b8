using UnityEngine;

/// <summary>
/// Base for the per-buff-type parameter panels; STBuffInfo keeps one of these active and sends it
/// SetData, ShowData and Reset.
/// </summary>
public class STBuffBasePanel : FFMonoBehaviour 
{
	public BuffType		m_buffType;

	public virtual void Init(BuffType type)
	{
		m_buffType = type;
	}

	/// <summary>
	/// Empty by default so a buff type with no extra fields can call these safely.
	/// </summary>
	public virtual void SetData(ref BuffData currData){}
	public virtual void ShowData(ref BuffData currData){}
	public virtual void Reset(){}
}
