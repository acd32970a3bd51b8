// 입력창 정보 정형화
public class InputBoxInfo
{
	public InputBoxIndex _inputIndex;	// 입력 받는 값
	public string _title;	// 제목

	// 초기화
	public void Reset()
	{
		_inputIndex = InputBoxIndex.None;
		_title = string.Empty;
	}
}
