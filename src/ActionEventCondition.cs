using UnityEngine;
using System.Xml;

// 액션 이벤트 조건 정형화
public class ActionEventCondition : ActiveCondition 
{
	// 이벤트 번호
	private ActionEventMessage m_msg;
	
	// 初期化 
	public override void ParseCondition( XmlNode conditionNode )
	{
		ActionEventMessage msg = ActionEventMessage.None;
		
		// 속성 검색
		foreach (XmlAttribute attr in conditionNode.Attributes )
		{
			switch( attr.Name )
			{
				// 조건 전달
			case "ActionEventIndex":
				msg = (ActionEventMessage)System.Enum.Parse( typeof( ActionEventMessage ), attr.Value );
				break;
			default:
				Debug.Log( string.Format( "Invalid ActioveCondition!! {0}", attr.Name ) );
				break;
			}
		}
		
		// 조건 전달
		SetActionEvent( msg );
	}

	// ActionEvent가 넘어왔을 때의 처리
	public override void OccurEventActionMessage( ActionEventMessage msg, params object[] paramList )
	{
		// 이미 발동하였다면 빠져나간다.
		if( m_satisfyCondition == true )
			return;
		
		if( msg != m_msg )
			return;
		
		// 정해진 메시지가 넘어왔으므로 발동
		m_satisfyCondition = true;
	}

	// 조건 설정
	public void SetActionEvent( ActionEventMessage msg )
	{
		m_msg = msg;
	}	
}
