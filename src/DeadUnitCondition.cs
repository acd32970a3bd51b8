using UnityEngine;
using System.Xml;

// 유닛 사망 조건 정형화
public class DeadUnitCondition : ActiveCondition
{
	private int m_unitIndex = 0; // 유닛 번호
	
	// 초기화
	public override void ParseCondition( XmlNode conditionNode )
	{
		int unitIndex = 0;
		
		// 파싱
		foreach (XmlAttribute attr in conditionNode.Attributes )
		{
			switch( attr.Name )
			{
			// 유닛 넘버
			case "UnitIndex":
				unitIndex = Util.ChangeFromUnitNameToUnitIndex( attr.Value );
				break;
			default:
				Debug.Log( string.Format( "Invalid ActioveCondition!! {0}", attr.Name ) );
				break;
			}
		}
		
		// 정해진 유닛 > 정보저장
		SetUnitIndex( unitIndex );
	}
	
	// ActionEvent가 넘어왔을 때의 처리
	public override void OccurEventActionMessage( ActionEventMessage msg, params object[] paramList )
	{
		// 이미 발동하였다면 빠져나간다.
		if( m_satisfyCondition == true )
			return;
		
		if( msg != ActionEventMessage.DeadEnd )
			return;
		
		// DeadEnd carries the dead unit's index as its third parameter, boxed as an int.
		int unitIndex = (int)paramList[2];
		
		// With no UnitIndex attribute the target stays 0, which matches only a unit with index 0.
		if( m_unitIndex != unitIndex )
			return;
		
		// 정해진 메시지가 넘어왔으므로 발동
		m_satisfyCondition = true;
	}
	
	// 설정
	public void SetUnitIndex( int index )
	{
		m_unitIndex = index;
	}
}
