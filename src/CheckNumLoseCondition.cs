using UnityEngine;
using System.Xml;

// 패배 수량 검사 조건 정형화
public class CheckNumLoseCondition : ActiveCondition
{
	//  초기화
	public override void ParseCondition( XmlNode conditionNode )
	{
		// 속성 검색
		foreach (XmlAttribute attr in conditionNode.Attributes )
		{
			switch( attr.Name )
			{
			// 조건 전달
			case "NumLose":
				m_numLose = int.Parse( attr.Value );
				break;
			default:
				Debug.Log( string.Format( "Invalid CheckNumLoseCondition!! {0}", attr.Name ) );	
				break;
			}
		}
	}
	
	// Init
	public override void Init()
	{
		// 설정보다 패배 혹은 재도전 수량이 적으면 안된다
		if( UserInfo.Instance.playerData.numLose < m_numLose )
			return;
		
		// 정해진 메시지가 넘어왔으므로 발동
		m_satisfyCondition = true;
	}
	
	// ActionEvent가 넘어왔을 때의 처리
	public override void OccurEventActionMessage( ActionEventMessage msg, params object[] paramList )
	{
		// 이미 발동하였다면 빠져나간다.
		if( m_satisfyCondition == true )
			return;
		
		if( msg != ActionEventMessage.FailStage )
			return;
		
		// 설정보다 패배 혹은 재도전 수량이 적으면 안된다
		if( UserInfo.Instance.playerData.numLose < m_numLose )
			return;
		
		// 정해진 메시지가 넘어왔으므로 발동
		m_satisfyCondition = true;
	}
	
	private int m_numLose;	// 설정된 패배수
}
