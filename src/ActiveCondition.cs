using UnityEngine;
using System.Xml;

// 조건 정형화
public class ActiveCondition
{
	protected bool m_satisfyCondition = false;
	
	// Init
	public virtual void Init(){}
	
	// Release
	public virtual void Release(){}
	
	// frame update
	public virtual void UpdateFrame(){}
	
	// 메시지 전달
	public virtual void OccurEventActionMessage( ActionEventMessage msg, params object[] paramList ){}
	
	// 조건이 성립되었지 여부 확인
	public virtual bool IsSatisfyCondition()
	{
		return m_satisfyCondition;
	}
	
	
	// 여기서 체크되도 OK되도록
	public virtual bool CheckSatisfyConditionYet()
	{
		return m_satisfyCondition;
	}
	
	// 초기화
	public virtual void ParseCondition( XmlNode conditionNode ) {}
}
