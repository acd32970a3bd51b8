/*
 * Wraps a UILabel whose text comes from ScriptManager text keys or from direct strings. Awake
 * registers the label with UIControllManager under m_labelIndex. Unless code has already set text,
 * Awake also fills it from the key in m_textString. Every Set* path ends in SetText, which
 * replaces %p with the player name whenever UserInfo exists.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CustomLabel : MonoBehaviour {

	public UILabel 		m_text;
	public string 		m_labelIndex = string.Empty;
	public string 		m_textString = string.Empty;
	/// <summary>
	/// True only when the manager stored this label, so OnDestroy never removes a different label
	/// that holds the same index.
	/// </summary>
	private bool       	m_addUIManager = false;
	/// <summary>
	/// Set by SetText so that Awake does not overwrite text assigned earlier.
	/// </summary>
	private bool 		m_firstSetting = false;
	// Use this for initialization	 
	public void Awake()
	{

		if(UIControllManager.Instance)
		{
			m_addUIManager = UIControllManager.Instance.AddLabel(this);
		}

		if(m_textString != null && m_textString != string.Empty && m_firstSetting == false)
		{
			SetTextIndex(m_textString);
		}
	}
	
	public void OnDestroy()
	{
		if(UIControllManager.Instance && m_addUIManager)
		{
			UIControllManager.Instance.RemoveCustomLabel(m_labelIndex);
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
	
	public void Refresh()
	{
		if(m_textString == string.Empty || m_textString == null)
			return ;

		if(m_text == null)
		{
			Debug.Log(string.Format("{0}, {1} Label`s text is null", name, m_textString));
			return ;
		}

		// m_textString is a text key looked up in ScriptManager, not display text.
		m_text.text = ScriptManager.Instance.GetText(m_textString);
	}

	public void SetText(string text)
	{
		m_firstSetting = true;
		
		if(text == null)
		{
			Debug.Log("text is null");
			return ;
		}
		
		if(UserInfo.Instance)
		{
			// For example "Hi %p" becomes "Hi " followed by the player's name.
			text = text.Replace("%p", UserInfo.Instance.playerData.playerName);
		}
		
		m_text.text = text;
	}

	public void SetArgument(params object[] args)
	{
		// Uses the label's current text as the format, e.g. "{0} gold" with 5 gives "5 gold".
		SetText(string.Format(m_text.text, args));
	}

	public void SetTextArgument(string text, params object[] args)
	{
		SetText(string.Format(text, args));
	}
	
	public void SetTextScriptArgument(params object[] args)
	{
		string text = ScriptManager.Instance.GetText(m_textString);
		
		// Logged; a missing key then leaves the text as it is.
		if(text == null || text == string.Empty || Util.CheckStringArgument(text, args.Length))
		{
			Debug.Log(m_textString);
			Debug.Log(gameObject.name);
			Debug.Log(gameObject.transform.parent.name);
		}

		if(text == null)
			return ;

		SetText(string.Format(text, args));
	}

	public void SetTextIndex(string textIndex)
	{
		// Without a ScriptManager the call returns quietly; a key with no text is logged and the
		// old text stays.
		if(null == ScriptManager.Instance)
		   return ;
		   
		string text = ScriptManager.Instance.GetText(textIndex);
		if(text == null)
		{
			Debug.Log(string.Format("SetTextIndex text is null! textIndex={0}", textIndex));
			return ;
		}

		SetText(text);
	}

	public void SetTextIndexArgument(string textIndex, params object[] args)
	{
		string text = ScriptManager.Instance.GetText(textIndex);
		SetText(string.Format(text, args));
	}
	
	public void SetActive(bool active)
	{
		this.gameObject.SetActive(active);
	}

    	public string GetText()
    	{
        	if(m_text == null)
			return null;

        	return m_text.text;
    	}

    	/// <summary>
    	/// Reads and writes the wrapped UILabel's colour directly.
    	/// </summary>
    	public Color color              
    	{
                get 
                { 
                        return m_text.color; 
                }
                set 
                { 
                    	m_text.color = value; 
                }
    	}
}
