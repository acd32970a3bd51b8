using UnityEngine;

// 유닛 아이템 UI
public class UnitIconList : FFMonoBehaviour
{
	public Unit genUnit{ get; set; } // 배치위해 생성한 유닛
	public int arrayIndex{ get; set; } // 배열 번호
	public string unitName{ get; set; } // 유닛 이름
	
	public UISprite m_background;
	public UISprite m_markSprite;
	public UISprite m_icon;
	public CustomLabel m_levelLabel;
	public SelectCustomButton m_selectButton; // 선택 관련 버튼
	
	private int m_unitIndex; // 유닛 번호

	public GameObject m_completeObject;
	
	private DelegateUnitSelect m_selectDelegate; // 선택 델리게이트
	
	public override void Awake()
	{
		base.Awake();
	}

	// 유닛 설정
	public void SetUnitIcon( DelegateUnitSelect selectDelegate, int unitIndex, int array )
	{
		// 선택 상황 번호 보관
		m_unitIndex = unitIndex;
		arrayIndex = array;
		
		// 선택 이벤트 호출 함수 설정
		m_selectDelegate = selectDelegate;
	
		// 유닛 스크립트 정보
		UnitScript unitscript = ScriptManager.Instance.GetUnitScript( unitIndex );
	
		// 있는 유닛 정보
		UnitSaveData unitSaveData = UserInfo.Instance.teamData.GetTeamMateByUnitIndex( unitIndex );
	
		if( unitSaveData != null )
			RefreshInfo( unitscript._unitName, unitSaveData.grade, unitSaveData.level, unitscript );
		else
			RefreshInfo( unitscript._unitName, unitscript._startGrade, unitscript._startLevel, unitscript );

		Reset();
	}

	public void RefreshInfo( string name, int grade, int level, UnitScript unitScript )
	{
		unitName = name;

		// 표정
		m_icon.spriteName = Util.FindEvolutionImage( unitScript, grade );
		
		// 레벨
		m_levelLabel.SetTextScriptArgument( level );

		// 하단 마크
		string unitType = string.Format( "{0}", unitScript._unitType );
		// Dog units use the Attacker mark.
		if( unitScript._unitType == UnitType.Dog )
			unitType = "Attacker";

		m_markSprite.gameObject.SetActive( true );

		// 일반
		if( grade <= 2 )
		{
			m_background.spriteName = "IconNormalBack";
			m_markSprite.spriteName = string.Format( "Player{0}Mark", unitType );
		}
		// 희귀
		else if( grade <= 4 )
		{
			m_background.spriteName = "IconRareBack";
			m_markSprite.spriteName = string.Format( "Npc{0}Mark", unitType );
		}
		// 유니크
		else
		{
			m_background.spriteName = "IconUniqueBack";
			m_markSprite.spriteName = string.Format( "Enemy{0}Mark", unitType );
		}
	}

	// 유닛 번호
	public int unitIndex
	{
		get{ return m_unitIndex; }
	}
	
	// 상태 초기화
	public void Reset()
	{
		genUnit = null;
		m_selectButton.ShowSelect( false );
		m_selectButton.SetEnable( false );

		m_completeObject.SetActive( false );
	}

	// 배치 중 설정
	public void SetDisposition()
	{
		m_selectButton.ShowSelect( true );
		m_selectButton.SetEnable( false );

		m_completeObject.SetActive( false );
	}

	// 배치 했을 때
	public void SetComplete( Unit unit )
	{
		genUnit = unit;
		m_selectButton.ShowSelect( false );
		m_selectButton.SetEnable( true );

		m_completeObject.SetActive( true );
	}

	// 배치 취소
	public void CancelDisposition()
	{
		m_selectDelegate( m_unitIndex );	
	}
}
