using UnityEngine;
using System.Xml;

// 알바 수량 검사 조건 정형화
public class CheckNumArbeitCondition : ActiveCondition
{
	private int m_unitIndex; // 유닛 번호
	private int m_numArbeit; // 알바 수량
	
	//  초기화
	public override void ParseCondition( XmlNode conditionNode )
	{
		// 속성 검색
		foreach (XmlAttribute attr in conditionNode.Attributes )
		{
			switch( attr.Name )
			{
			case "UnitIndex":
				m_unitIndex = Util.ChangeFromUnitNameToUnitIndex( attr.Value );
				break;
			case "Num":
				// A missing Num leaves the target at 0, which any count meets.
				m_numArbeit = int.Parse( attr.Value );
				break;
			default:
				Debug.Log( string.Format( "Invalid ActioveCondition!! {0}", attr.Name ) );
				break;
			}
		}
	}
	
	// Init
	public override void Init()
	{
		// Checked at Init so that counts already reached satisfy the condition without waiting for
		// an event.
		CheckActiveCondition();
	}
	
	// ActionEvent가 넘어왔을 때의 처리
	public override void OccurEventActionMessage( ActionEventMessage msg, params object[] paramList )
	{
		// 이미 발동하였다면 빠져나간다.
		if( m_satisfyCondition == true )
			return;
		
		if( msg != ActionEventMessage.CompleteArbeit )
			return;
		
		// 체크 함수 실행
		CheckActiveCondition();
	}
	
	// 체크 함수
	private void CheckActiveCondition()
	{
		// 유닛 인덱스가 0 진행시 유저의 알바 수량 검사
		if( m_unitIndex == 0 )
		{
			// 아직 설정보다 덜 체크됨
			if( m_numArbeit > UserInfo.Instance.playerData.numCompleteArbeit )
				return;
			
			// 정해진 메시지가 넘어왔으므로 발동
			m_satisfyCondition = true;
		}
		// 유닛 인덱스가 0 이 아니라면 유닛의 알바 완료 수량 확인
		else
		{
			// 팀 유닛 정보
			UnitSaveData unitSaveData = UserInfo.Instance.teamData.GetTeamMateByUnitIndex( m_unitIndex );
			
			// 유닛 없으면 빠져나간다
			if( unitSaveData == null )
				return;
			
			// 조건 충족 안됨
			if( unitSaveData.numCompleteArbeit < m_numArbeit )
				return;
			
			// 정해진 메시지가 넘어왔으므로 발동
			m_satisfyCondition = true;
		}
	}
}
