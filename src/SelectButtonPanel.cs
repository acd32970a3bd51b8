/// <summary>
/// The choice dialog of a quest: a title, a question and up to five buttons; a button with no text
/// stays hidden. A choice sends EndSelectButton, then the message of the chosen button.
/// </summary>
public class SelectButtonPanel : GuiPanel
{
	static SelectButtonPanel instance;
	public static SelectButtonPanel Instance
	{
		get { return instance; }
	}

	public CustomLabel m_title;
	public CustomLabel m_question;
	public CustomButton[] m_button;	// 선택 버튼 1~5

	public override void Awake()
	{
		base.Awake();

		instance = this;
		// 부를 때까지 숨어 있는다.
		gameObject.SetActive(false);
	}

	public void OpenPanel(SelectButtonInfo info)
	{
		ShowPanel();

		m_title.SetText(info._title);
		m_question.SetText(info._question);

		string[] buttonText = { info._buttonText1, info._buttonText2, info._buttonText3, info._buttonText4, info._buttonText5 };
		for(int i = 0; i < m_button.Length; ++i)
		{
			m_button[i].SetActive(!string.IsNullOrEmpty(buttonText[i]));
			m_button[i].m_text.SetText(buttonText[i]);
		}
	}

	public void SelectButton1()
	{
		Select(ActionEventMessage.SelectButton1);
	}

	public void SelectButton2()
	{
		Select(ActionEventMessage.SelectButton2);
	}

	public void SelectButton3()
	{
		Select(ActionEventMessage.SelectButton3);
	}

	public void SelectButton4()
	{
		Select(ActionEventMessage.SelectButton4);
	}

	public void SelectButton5()
	{
		Select(ActionEventMessage.SelectButton5);
	}

	// 선택창이 닫힌 뒤에 고른 버튼을 알린다.
	private void Select(ActionEventMessage selectMessage)
	{
		FFMonoBehaviourManager.Instance.SendEventActionMessage(ActionEventMessage.EndSelectButton);
		FFMonoBehaviourManager.Instance.SendEventActionMessage(selectMessage);
	}
}
