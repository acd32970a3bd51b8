/// <summary>
/// Shows a choice dialog built from the action's XML attributes and completes when the
/// end-of-selection message arrives. ParseAction resolves the title, the question and up to five
/// button labels through ScriptManager text lookup. It stores them in one SelectButtonInfo, which
/// StartAction passes to SelectButtonPanel.
/// </summary>
public class SelectAction : QuestAction {

	public override void ParseAction( System.Xml.XmlNode node, QuestParent questBase, string phaseName )
	{
		string title = string.Empty;
		string question = string.Empty;
		string select1  = string.Empty;
		string select2 = string.Empty;
		string select3 = string.Empty;
		string select4 = string.Empty;
		string select5 = string.Empty;
		// Stays None when the Index attribute is absent; an unknown value makes Enum.Parse throw.
		DialogSelectIndex selectIndex = DialogSelectIndex.None;
		foreach( System.Xml.XmlAttribute attr in node.Attributes )
		{
			switch( attr.Name )
			{
			case "Index":
				selectIndex = (DialogSelectIndex)System.Enum.Parse(typeof(DialogSelectIndex), attr.Value);
				break;
			case "Title":
				title = ScriptManager.Instance.GetText(attr.Value, false);
				break;
			case "Question":
				question = ScriptManager.Instance.GetText(attr.Value, false);
				break;
			case "Select1":
				select1 = ScriptManager.Instance.GetText(attr.Value, false);
				break;
			case "Select2":
				select2 = ScriptManager.Instance.GetText(attr.Value, false);
				break;
			case "Select3":
				select3 = ScriptManager.Instance.GetText(attr.Value, false);
				break;
			case "Select4":
				select4 = ScriptManager.Instance.GetText(attr.Value, false);
				break;
			case "Select5":
				select5 = ScriptManager.Instance.GetText(attr.Value, false);
				break;
			default:
				UnityEngine.Debug.Log( string.Format("Invalid Parse Select Error! {0}", attr.Name) );
				break;
			}
		}

		// Labels not given in the XML stay empty strings.
		AddSelect( selectIndex, title, question, select1, select2, select3, select4, select5 );
	}

	public override void StartAction()
	{
		SelectButtonPanel.Instance.OpenPanel( m_buttonInfo );
		
		// During auto battle, or when an AutoTestManager exists, the first button is pressed at
		// once, so the dialog never waits for input.
		if( BattleScene.Instance != null && BattleScene.Instance.IsAutoBattle() )
		{
			SelectButtonPanel.Instance.SelectButton1();
		}
		else if( AutoTestManager.Instance )
		{
			SelectButtonPanel.Instance.SelectButton1();
		}
			
	}

	/// <summary>
	/// Builds a new info object each call, so only the last call counts.
	/// </summary>
	public void AddSelect(DialogSelectIndex index, string title, string question, string select1, string select2, string select3, string select4, string select5)
	{
		m_buttonInfo = new SelectButtonInfo();
		m_buttonInfo.Reset();

		m_buttonInfo._selectIndex = index;
		m_buttonInfo._title = title;
		m_buttonInfo._question = question;
		m_buttonInfo._buttonText1 = select1;
		m_buttonInfo._buttonText2 = select2;
		m_buttonInfo._buttonText3 = select3;
		m_buttonInfo._buttonText4 = select4;
		m_buttonInfo._buttonText5 = select5;
	}

	public override string GetDetailExplain()
	{
		return string.Format("대화가 끝나기를 기다리고 있습니다.");
	}

	public override void OccurEventActionMessage(ActionEventMessage msg, params object [] paramList)
	{
		// Any other message is ignored; the panel is closed before the quest advances.
		if( msg != ActionEventMessage.EndSelectButton ) return ;
		
		SelectButtonPanel.Instance.ClosePanel();
		CompleteAction();
	}
	
	private SelectButtonInfo m_buttonInfo;
}
