/*
 * Scene-wide registry and click router for CustomButton and CustomLabel. Buttons are grouped by
 * m_buttonIndex, each taking the lowest free integer slot in its group, so several buttons can
 * share one index; labels are stored one per index. ClickCustomButtonMsg applies the click block
 * and the QuestManager gate, raises a ClickButton event with the index and slot, then has the
 * button send its own message. The buttons' and labels' own Start, Awake and OnDestroy fill and
 * empty the registry.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIControllManager : FFMonoBehaviour {
	
	/// <summary>
	/// Set in Awake; a button or label that checks Instance before then finds it null and stays
	/// unregistered.
	/// </summary>
	private static UIControllManager instance;

	/// <summary>
	/// Maps an index to its group of buttons keyed by slot; slots can have gaps after removals.
	/// </summary>
	private Dictionary<string, CustomButtonInfo> 	m_customButtonList = new Dictionary<string, CustomButtonInfo>();
	private Dictionary<string, CustomLabel> 		m_customLabelList = new Dictionary<string, CustomLabel>();
	/// <summary>
	/// While _blockClick is set, only the button with this index still responds.
	/// </summary>
	public string m_noBlockButtonIndex = string.Empty;
	/// <summary>
	/// Parameters of the current click, which the target can read through GetParam during Send;
	/// cleared when Send finds nothing to call.
	/// </summary>
	private object[] m_param;
	public bool _blockClick
    	{
        	get;
        	set;
    	}

	public static UIControllManager Instance
    	{
	        get
	        {
	            return instance;
	        }
    	}
    	
	public class CustomButtonInfo
	{
		public Dictionary<int, CustomButton> _list = new Dictionary<int, CustomButton>();
	}
	
	public override void Awake () 
	{
		base.Awake();
		
		instance = this;
	}
	
	public void ClickCustomButtonMsg(CustomButton button, params object[] paramList)
	{
		// A blocked click, or one QuestManager refuses, returns before m_param is set, so GetParam
		// still gives the previous click's values.
		if(_blockClick && button.m_buttonIndex != m_noBlockButtonIndex)
			return ;

		if(QuestManager.Instance && QuestManager.Instance.IsEnableButtonClick() == false)
			return ;

		m_param = paramList;

        	// The event carries the index and the slot, e.g. {"Start", 1} for the second button
        	// registered under "Start".
        	object[] param = new object[2];
            param[0] = button.m_buttonIndex;
            param[1] = button.m_sameButtonArrayIndex;

        	FFMonoBehaviourManager.Instance.SendEventActionMessage(ActionEventMessage.ClickButton, param);
        
		SendMessage(button);
	}

	public void SendMessage(CustomButton button)
	{
		// On success m_param is kept for later GetParam calls; it is dropped only when nothing was
		// sent.
		if(button.Send())
		{
			return ;
		}
		
		m_param = null;
	}

	/// <summary>
	/// With the default empty index, buttons whose own index is empty stay clickable while the
	/// block is on.
	/// </summary>
	public void BlockClick(bool block, string blockIndex = "")
	{
		_blockClick = block;
		m_noBlockButtonIndex = blockIndex;
	}

	public void QuestActive(bool active, string buttonIndex)
	{
		// Starting a quest hides only the buttons under buttonIndex; ending one walks every group,
		// so every button that SetActive left active reappears.
		if(active)
		{
			Dictionary<string, UIControllManager.CustomButtonInfo>.Enumerator iter = m_customButtonList.GetEnumerator ();
			while(iter.MoveNext()) 
			{
				if(iter.Current.Key != buttonIndex)
					continue;

				UIControllManager.CustomButtonInfo info = iter.Current.Value;

				Dictionary<int, CustomButton>.Enumerator iter1 = info._list.GetEnumerator();
				while(iter1.MoveNext())
				{
					CustomButton button = iter1.Current.Value;
					button.questActive= true;
				}
			}
		}
		else
		{
			Dictionary<string, UIControllManager.CustomButtonInfo>.Enumerator iter = m_customButtonList.GetEnumerator ();
			while(iter.MoveNext()) 
			{
				UIControllManager.CustomButtonInfo info = iter.Current.Value;
			
				Dictionary<int, CustomButton>.Enumerator iter1 = info._list.GetEnumerator();
				while(iter1.MoveNext())
				{
					CustomButton button = iter1.Current.Value;
					button.questActive= false;
				}
			}
		}
	}



	public CustomButton GetCustomButton(string key, int sameButtonArrayIndex)
	{
		if(m_customButtonList.ContainsKey(key) == false)
		{
			Debug.Log(string.Format("ButtonManager GetButton is failed, [key={0}]", key));
			return null;
		}
		
		// -1 asks for the first active and enabled button under the key; the slots may have gaps.
		// With none active and enabled there is no button to give.
		if(sameButtonArrayIndex == -1)
		{
			foreach(CustomButton button in m_customButtonList[key]._list.Values)
			{
				if(button.isActiveAndEnabled == false)
					continue ;
				
				return button;
			}
			return null;
		}
		
		// Any other slot is read directly, so a slot that does not exist throws
		// KeyNotFoundException instead of returning null.
		return m_customButtonList[key]._list[sameButtonArrayIndex];
	}

	public CustomLabel GetCustomLabel(string key)
	{
		if(m_customLabelList.ContainsKey(key) == false)
		{
			Debug.Log(string.Format("GetCustomLabel is failed, [key={0}]", key));
			return null;
		}
		
		return m_customLabelList[key];
	}

	public int AddButton(CustomButton button)
	{
	   // Buttons with no index are not registered and get slot -1.
	   if(button.m_buttonIndex == null || button.m_buttonIndex == string.Empty)
	      return -1;
	      	

		if(m_customButtonList.ContainsKey(button.m_buttonIndex))
		{
			// 키 중복
			int index = 0;
			// Takes the lowest free slot, e.g. with slots 0 and 2 in use a new button gets 1.
			while(m_customButtonList[button.m_buttonIndex]._list.ContainsKey(index))
				++index;
			
			m_customButtonList[button.m_buttonIndex]._list.Add(index, button);
			
			
			return index;
		}
		else
		{
			CustomButtonInfo newButton = new CustomButtonInfo();
			// A new index starts its group at slot 0.
			newButton._list.Add(0, button);
			m_customButtonList.Add(button.m_buttonIndex, newButton);
			
			return 0;
		}
	}

	/// <summary>
	/// Label indexes must be unique: a repeated key is logged and not stored. Returns whether the
	/// label was stored.
	/// </summary>
	public bool AddLabel(CustomLabel label)
	{
		if(label.m_labelIndex == string.Empty)
			return false;

		if(m_customLabelList.ContainsKey(label.m_labelIndex))
		{
			Debug.Log(string.Format("AddLabel! 키 중복!!key={0} LabelName = {1}", label.m_labelIndex, label.m_text.text));
			return false;
		}
		
		m_customLabelList.Add(label.m_labelIndex, label);
		return true;
	}

	public void RemoveCustomButton(CustomButton button)
	{
		if(button.m_buttonIndex == null || button.m_buttonIndex == string.Empty)
			return ;

		if(m_customButtonList.ContainsKey(button.m_buttonIndex) == false)
		{
			Debug.Log(string.Format("{0} Button is noHave!", button.m_buttonIndex));
			return ;
		}

		// Frees this button's slot; the last removal drops the whole group, so ContainsKey reports
		// only indexes that still hold buttons.
		m_customButtonList[button.m_buttonIndex]._list.Remove(button.m_sameButtonArrayIndex);

		if(m_customButtonList[button.m_buttonIndex]._list.Count <= 0)
		{
			m_customButtonList[button.m_buttonIndex]._list.Clear();
			m_customButtonList.Remove(button.m_buttonIndex);
		}
	}
	
	public void RemoveCustomLabel(string labelIndex)
	{
		if(labelIndex == string.Empty)
			return ;
		
		if(m_customLabelList.ContainsKey(labelIndex) == false)
		{
			Debug.Log(string.Format("{0} RemoveCustomLabel is noHave!", labelIndex));
			return ;
		}
		
		m_customLabelList.Remove(labelIndex);
		
	}
	public object[] GetParam()
	{
		return m_param;
	}
	
	/// <summary>
	/// Blocked only while blocking is on and the index is not the exempt one, e.g. with exempt
	/// "OK", "OK" passes and "Cancel" is blocked.
	/// </summary>
	public bool IsBlockButton(string buttonIndex)
	{
		if(_blockClick == false)
			return false;

		if(m_noBlockButtonIndex == buttonIndex)
			return false;

		return true;
	}
}
