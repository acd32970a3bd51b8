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

	/// <summary>
	/// Fills a popup with an enum's names up to but not including Max, so Enum.Parse reads the
	/// chosen text straight back.
	/// </summary>
	protected static void SetComboboxItem( UIPopupList list, System.Type enumType )
	{
		list.items.Clear();
		foreach (string name in System.Enum.GetNames( enumType ))
		{
			if (name != "Max")
			{
				list.items.Add( name );
			}
		}
	}

	/// <summary>
	/// The number in the input, or value when the input is empty; text that is not a number throws.
	/// </summary>
	protected static float ParseInput( UIInput input, float value )
	{
		if (input.value != null && input.value != string.Empty)
		{
			return float.Parse( input.value );
		}
		return value;
	}
}
