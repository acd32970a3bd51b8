// 선택창 정보 정형화. 글이 빈 버튼은 보이지 않는다.
public class SelectButtonInfo
{
	public DialogSelectIndex _selectIndex;	// 선택창 종류
	public string _title;	// 제목
	public string _question;	// 질문
	public string _buttonText1;
	public string _buttonText2;
	public string _buttonText3;
	public string _buttonText4;
	public string _buttonText5;

	// 초기화
	public void Reset()
	{
		_selectIndex = DialogSelectIndex.None;
		_title = string.Empty;
		_question = string.Empty;
		_buttonText1 = string.Empty;
		_buttonText2 = string.Empty;
		_buttonText3 = string.Empty;
		_buttonText4 = string.Empty;
		_buttonText5 = string.Empty;
	}
}
