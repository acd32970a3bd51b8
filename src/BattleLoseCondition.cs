using UnityEngine;

// 전투 패배 조건 정형화
public class BattleLoseCondition : ActiveCondition
{
	// ActionEvent가 넘어왔을 때의 처리
	public override void OccurEventActionMessage( ActionEventMessage msg, params object[] paramList )
	{
		// 이미 발동하였다면 빠져나간다.
		if( m_satisfyCondition == true )
			return;
		
		if( msg != ActionEventMessage.EndBattle )
			return;
		
		// 배틀 결과 검사
		bool victory = (bool)paramList[0];
		
		// 패배가 아니면 실행 안되게
		if( victory == true )
			return;

		// 정해진 메시지가 넘어왔으므로 발동
		m_satisfyCondition = true;
	}
}
