/*
 * Base UI button. It registers with UIControllManager by m_buttonIndex, handles OnClick, and
 * routes the click through the manager, which calls Send to SendMessage m_functionName on m_target
 * with this GameObject. Start registers it, adds a UIButtonScale if there is none, and finds a
 * child CustomLabel when m_text is unset; Update keeps searching while it stays unset. SetEnable
 * gates clicks, toggles the collider and greys the sprite and text, while blockClick and
 * questActive change only colour or visibility.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CustomButton : MonoBehaviour {

	public bool m_playButtonSound = true;
	/// <summary>
	/// True once Start found a manager, so OnDestroy unregisters only buttons that went through
	/// AddButton.
	/// </summary>
	private bool m_addUiManager = false;
	/// <summary>
	/// Slot among the buttons sharing m_buttonIndex, assigned by the manager; -1 when the index is
	/// empty.
	/// </summary>
	public int m_sameButtonArrayIndex;
	public GameObject m_target;
	public string m_functionName;
	public bool m_perfectPixel;
	/// <summary>
	/// m_enable holds the state set by SetEnable; m_active remembers SetActive so that ending a
	/// quest restores only buttons that were meant to show.
	/// </summary>
	private bool m_enable = true;
	private bool m_active = true;
	
	public UISprite 	m_background;
	public CustomLabel 	m_text;

	public string m_buttonIndex;
	public string m_backgroundName;
	public BoxCollider 	m_collider;

	// Use this for initialization
	public void Start () 
	{
		if(UIControllManager.Instance)
		{
			m_addUiManager = true;
			m_sameButtonArrayIndex = UIControllManager.Instance.AddButton(this);
		}
		
		if(gameObject.GetComponent<UIButtonScale>() == null)
		{
			gameObject.AddComponent<UIButtonScale>();
		}
		
		if(null == m_text)
		{
			// Scans every child, so with several labels the last one found wins.
			for(int i = 0; i < gameObject.transform.childCount; ++ i)
			{
				Transform child = gameObject.transform.GetChild(i);
				CustomLabel label = child.GetComponent<CustomLabel>();
				if(null != label)
					m_text = label;
			}
		}
	}

	public void OnDestroy() 
	{
		if(UIControllManager.Instance && m_addUiManager)
		{
			UIControllManager.Instance.RemoveCustomButton(this);
		}
	}
	void Update() 
	{
		if(null == m_text)
		{
			for(int i = 0; i < gameObject.transform.childCount; ++ i)
			{
				Transform child = gameObject.transform.GetChild(i);
				CustomLabel label = child.GetComponent<CustomLabel>();
				if(null != label)
					m_text = label;
			}
		}

	}
	
	public virtual void RefreshProperty()
	{
		if(m_perfectPixel)
		{
			m_perfectPixel = false;
			m_background.MakePixelPerfect();
		}
		
		// An index of "0" is cleared to empty, and AddButton does not register a button with an
		// empty index.
		if(m_buttonIndex == "0")
		{
			m_buttonIndex = string.Empty;
		}
		
		if(m_collider != null)
		{
			// Matches the collider to the background sprite, e.g. a 200x80 sprite gives a 200x80
			// collider with z set to 0.
			if(m_collider.size.x != m_background.width || m_collider.size.y != m_background.height)
			{
				Vector3 originSize = new Vector3();
				originSize.x = m_background.width;
				originSize.y = m_background.height;
				m_collider.size = originSize;
			}
		}
	}

	void OnClick()
	{

		// Ignores clicks on disabled buttons and on buttons held by the manager's click block,
		// unless they carry the block's exempt index.
		if(m_enable == false)
			return;

		if(UIControllManager.Instance.IsBlockButton(m_buttonIndex))
			return ;

		ClickButtonMsg(m_buttonIndex);
		
		
	}

	public virtual void PressButtonMsg(string index)
	{

	}
	public virtual void ReleaseButtonMsg(string index)
	{

	}
	public virtual void ClickButtonMsg(string index)
	{
		// The sound plays before the manager's own checks, so it still plays when QuestManager
		// then refuses the click.
		if(m_playButtonSound)
		{
			SoundManager.Instance.PlayActionSound("Button_Click");
		}

		UIControllManager.Instance.ClickCustomButtonMsg(this);

	}
	
	/// <summary>
	/// Returns false when there is no function name or no target, and the manager then clears its
	/// stored parameters. DontRequireReceiver means a target without that method raises no error.
	/// </summary>
	public bool Send()
	{
		// 스크립트 체크
		if(string.IsNullOrEmpty(m_functionName))
			return false;
		
		if(null == m_target)
			Debug.Log(m_functionName);
		
		if(m_target == null)
			return false;

		m_target.SendMessage(m_functionName, gameObject, SendMessageOptions.DontRequireReceiver);
		return true;
	}

	public void SetActive(bool active)
	{
		m_active = active;

		this.gameObject.SetActive(active);
	}

	public void SetEnable(bool enable)
	{
		if(m_text == null)
		{
			Debug.Log(m_buttonIndex);
			Debug.Log(gameObject.transform.parent.name);
		}

		m_enable = enable;
		// With the collider off the button receives no clicks at all while disabled.
		this.GetComponent<Collider>().enabled = enable;

		if(enable)
		{
			m_background.color = Color.white;
			if(m_text != null)
				m_text.m_text.color = Color.white;
		}
		else
		{
			m_background.color = new Color(0.4f, 0.4f, 0.4f);
			if(m_text != null)
				m_text.m_text.color = new Color(0.4f, 0.4f, 0.4f);
		}
	}

	public bool blockClick
	{
		set
		{
			// Blocking greys the button without changing m_enable; unblocking restores white only
			// when the button is enabled, so a disabled one stays grey.
			if(value)
			{
				m_background.color = new Color(0.4f, 0.4f, 0.4f);
				if(m_text != null)
					m_text.m_text.color = new Color(0.4f, 0.4f, 0.4f);
			}
			else
			{
				if(m_enable)
				{
					m_background.color = Color.white;
					if(m_text != null)
						m_text.m_text.color = Color.white;
				}
			}
		}
	}

	public bool questActive
	{
		set
		{
			// A quest hides the button; ending it shows the button again only if SetActive last
			// left it active.
			if(value)
			{
				gameObject.SetActive(false);
			}
			else
			{
				if(m_active)
					gameObject.SetActive(true);
			}
		}
	}

	public bool IsEnable()
	{
		return m_enable;
	}

    	/// <summary>
    	/// Returns an empty string rather than null when no label or UILabel is attached.
    	/// </summary>
    	public string GetText()
    {
            if(m_text == null)
		return string.Empty;

	if(m_text.m_text == null)		
		return string.Empty;
		
        return m_text.m_text.text;
    	}

}
