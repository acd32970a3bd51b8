using System;
using UnityEngine;

// 대화창 관련 UI
public class TalkDialog : Prefab2D
{
	private static TalkDialog instance;
	public static TalkDialog Instance
	{
		get
		{
			return instance;
		}
	}

	public UITexture m_backImage;	// 뒷배경 이미지
	public UITexture m_characterImage;	// 캐릭터 이미지
	public UITexture m_explain;	// 설명문 이미지

	public CustomLabel m_nameLabel;	// 이름
	public CustomLabel m_chatLabel; // 채팅창

	public UISprite m_explainFrame;	// 설명문 틀

	private bool m_endTalk = false; // 대화 종료
	private string m_imageName = string.Empty;	// 캐릭터 이미지 임시 보관용

	// 채팅창 관련 //
	private DialogInfo m_dialogInfo = null;	// 채팅 정보
	private string m_chat;	// 저장된 대사
	private float m_chatTime;	// 채팅창 출력 시간
	private int m_stringIndex = 0;	// 채팅창 인덱스
	private bool m_endDialog = false;	// 대화 종료
	private string m_currChat;	// 채팅창 출력용 저장 문자열

	// 캐릭터 이펙트 관련 //
	private bool m_characterAppearEffect = false;	// 대화 등장
	private bool m_characterHideEffect = false;	// 대화 퇴장
	private Vector3 m_appearPos;	// 등장 출발 위치
	private Vector3 m_hidePos;	// 퇴장 도착 위치
	private Color m_currColor;	// 색상 설정
	private float m_currTime;	// 이동 시간

	// 이펙트 스프라이트 //
	public EffectSprite m_effectSprite;
	
	/// <summary>
	/// Caches the on-screen pose. The hide position is 120 units to the right, so characters slide
	/// in from the right and slide back out to it.
	/// </summary>
	public override void Awake()
	{
		base.Awake();
		instance = this;

		m_currColor = m_characterImage.color;	// 색상
		m_appearPos = m_characterImage.transform.localPosition;	// 처음 출력 위치
		m_hidePos = m_appearPos;	// 처음 출력 위치
		m_hidePos.x += 120f;	// 이동될 위치까지 이동

		// Starts hidden; OpenPanel shows it.
		gameObject.SetActive( false );
	}

	/// <summary>
	/// Only one phase runs per frame: appear, then hide, then typing. Nothing runs while a loading
	/// screen exists.
	/// </summary>
	public void Update()
	{
		// 로딩중일때는 함수 실행 관둔다
		if( Loading.Instance != null )
			return;
	
		// 이펙트 연출 중이라면 함수 빠져나간다
		if( IsCompleteAppearEffect() == false )
			return;

		// 캐릭터 등장 연출
		if( m_characterAppearEffect == true )
		{
			ProcessAppearCharacter();
		}
		// 캐릭터 퇴장 연출
		else if( m_characterHideEffect == true )
		{
			ProcessHideCharacter();
		}
		// 채팅창 출력
		else
		{
			ProcessChat();
		}
	}

	public void OpenPanel()
	{
		ShowPanel();
		m_effectSprite.Reset();
	}

	public override void ClosePanel()
	{
		base.ClosePanel();
		m_currChat = string.Empty;
		m_chatLabel.SetText( string.Empty );
		m_nameLabel.SetText( string.Empty );
		m_nameLabel.SetActive( false );
		m_chatLabel.SetActive( false );
		m_characterImage.gameObject.SetActive( false );
		m_imageName = string.Empty;
	}

	// 캐릭터 등장 연출
	private void ProcessAppearCharacter()
	{
		// Alpha rises at 4 per second and position at 3 per second, so the fade ends at 0.25s and
		// the slide at about 0.33s. The slide governs the end of the effect.
		m_currColor.a += Time.deltaTime * 4f;
		
		if( m_currColor.a >= 1f )
			m_currColor.a = 1f;
		
		m_currTime += Time.deltaTime * 3f;
		
		m_characterImage.color = m_currColor;
		m_characterImage.transform.localPosition = Vector3.Lerp( m_hidePos, m_appearPos, m_currTime );
		
		// Snaps to the exact pose, because Lerp clamps but the last frame overshoots m_currTime.
		if( m_currTime >= 1f )
		{
			m_characterImage.transform.localPosition = m_appearPos;
			m_characterAppearEffect = false;
			m_nameLabel.gameObject.SetActive( true );
		}
	}

	// 캐릭터 퇴장 연출
	private void ProcessHideCharacter()
	{
		m_currColor.a -= Time.deltaTime * 4f;
		
		if( m_currColor.a <= 0f )
			m_currColor.a = 0f;
		
		m_currTime += Time.deltaTime * 3f;

		m_characterImage.color = m_currColor;
		m_characterImage.transform.localPosition = Vector3.Lerp( m_appearPos, m_hidePos, m_currTime );
		
		if( m_currTime >= 1f )
		{
			m_characterImage.transform.localPosition = m_hidePos;
			m_characterHideEffect = false;
			
			// 대화창이 있을 때 출력
			if( m_dialogInfo != null )
			{
				// 캐릭터가 없는 상황
				if( m_dialogInfo.m_imageName == string.Empty || m_imageName == string.Empty )
				{
					m_nameLabel.gameObject.SetActive( true );
					m_characterImage.gameObject.SetActive( false );
				}
				// 다음 캐릭터가 나틴날 때
				else
				{
					m_nameLabel.gameObject.SetActive( false );

					string path = "Textures/Chat/" + m_dialogInfo.m_imageName;
					m_characterImage.mainTexture = (Texture)Resources.Load( path, typeof( Texture ) );

					SetCharacterAppear();
				}
			}
		}
	}

	// 채팅창 출력
	private void ProcessChat()
	{
		// 이펙트 연출이 끝나지 않았으면 빠져 나간다
		if( IsCompleteAppearEffect() == false )
			return;

		// 채팅 정보가 없으면 빠져나간다
		if( m_dialogInfo == null )
			return;

		// 채팅이 모두 출력되었으면 빠져나간다
		if( m_endDialog == true )
			return;
		
		// Types one character every 0.05s at most. Only one character is added per tick, so a slow
		// frame does not skip ahead.
		m_chatTime += Time.deltaTime;
		
		if( m_chatTime >= 0.05f )
		{
			m_chatTime = 0f;
			// An empty line is ended in SetDialogInfo, so m_chat is non-empty here.
			m_currChat += m_chat[m_stringIndex];
			
			m_chatLabel.SetText( m_currChat );
			
			m_stringIndex++;

			// 채팅이 모두 출력되었다
			if( m_stringIndex >= m_chat.Length )
				m_endDialog = true;
		}
	}
	
	private void OnClick()
	{
		ClickNext();
	}

	// 정보 설정
	public void SetDialogInfo( DialogInfo info )
	{
		m_endTalk = false;
	
		// 대화정보 저장
		m_dialogInfo = info;

		// 대사 언어 설정
		switch( ScriptManager.Instance.languageIndex )
		{
		case LanguageIndex.Korean:
			m_chat = m_dialogInfo._chatScript._korea;
			break;
		case LanguageIndex.English:
			// Each non-Korean language falls back to the Korean line when its translation is
			// empty.
			if( m_dialogInfo._chatScript._english != string.Empty )
			{
				m_chat = m_dialogInfo._chatScript._english;
			}
			else
			{
				m_chat = m_dialogInfo._chatScript._korea;
			}
			break;
		case LanguageIndex.Japanese:
			if( m_dialogInfo._chatScript._japanese != string.Empty )
			{
				m_chat = m_dialogInfo._chatScript._japanese;
			}
			else
			{
				m_chat = m_dialogInfo._chatScript._korea;
			}
			break;
		case LanguageIndex.Chinese_ch:
			if( m_dialogInfo._chatScript._chinese_ch != string.Empty )
			{
				m_chat = m_dialogInfo._chatScript._chinese_ch;
			}
			else
			{
				m_chat = m_dialogInfo._chatScript._korea;
			}
			break;
		case LanguageIndex.Chinese_th:
			if( m_dialogInfo._chatScript._chinese_th != string.Empty )
			{
				m_chat = m_dialogInfo._chatScript._chinese_th;
			}
			else
			{
				m_chat = m_dialogInfo._chatScript._korea;
			}
			break;
		default:
			m_chat = m_dialogInfo._chatScript._korea;
			break;
		}

		// 플레이어 이름 자리	
		m_chat = m_chat.Replace( "%p", UserInfo.Instance.playerData.playerName );

		// 데이터 초기화
		m_stringIndex = 0;
		m_currChat = string.Empty;
		m_endDialog = m_chat.Length == 0;
		m_chatTime = 0f;

		// 정보 설정없이 비운 항목 수정
		int unitIndex = 0;
		// "Player" always overrides the name and portrait from the script with the player's own
		// name and a portrait picked by grade.
		if( info._chatScript._unitIndex == "Player" )
		{
			unitIndex = UserInfo.Instance.teamData.GetPlayerUnitSaveData().unitIndex;

			// 이름 자리 비우면 설정된 이름적용 
			// 단계 비우면 플레이어 이름 자리에 단계 적용
			m_dialogInfo.m_name = UserInfo.Instance.playerData.playerName;
			// For example, grade 3 gives the portrait "Player_3".
			m_dialogInfo.m_imageName = string.Format( "Player_{0}", m_dialogInfo._chatScript._grade );
		}
		else
		{
			unitIndex = Util.ChangeFromUnitNameToUnitIndex( info._chatScript._unitIndex );
		}

		// 0 가 아니라면 현재 등장인물이 유닛이라는 의미!!
		if( unitIndex != 0 )
		{
			// 만난 유닛 추가
			UserInfo.Instance.teamData.AddMeetUnit( unitIndex );

			// 유닛 스크립트 가져온다
			UnitScript unitScript = ScriptManager.Instance.GetUnitScript( unitIndex );

			// 이름 자리 비우면 유닛이 가지고 있는 이름 적용
			if( m_dialogInfo.m_name == string.Empty )
				m_dialogInfo.m_name = unitScript._unitName;

			// 인물 자리 비우면 유닛이 가지고 있는 단계 사용
			if( m_dialogInfo.m_imageName == string.Empty )
				m_dialogInfo.m_imageName = string.Format( "{0}_{1}", unitScript._unitIndexName, m_dialogInfo._chatScript._grade );
		}

		m_nameLabel.SetActive( true );
		m_nameLabel.SetText( m_dialogInfo.m_name );
		m_nameLabel.transform.localScale = new Vector3( 1.2f, 1.2f, 1.2f );

		m_chatLabel.SetActive( true );
		m_chatLabel.SetText( string.Empty );

		// 화면에 캐릭터 전혀 없는 상태
		if( m_imageName == string.Empty && m_dialogInfo.m_imageName == string.Empty )
		{
			m_characterImage.gameObject.SetActive( false );
		}
		else
		{
			// 화면에 캐릭터가 없었다면 새 캐릭터 등장
			if( m_imageName == string.Empty )
			{
				SetCharacterAppear();

				m_characterImage.gameObject.SetActive( true );

				string path = "Textures/Chat/" + m_dialogInfo.m_imageName;
				m_characterImage.mainTexture = (Texture)Resources.Load( path, typeof( Texture ) );
			
				m_nameLabel.gameObject.SetActive( false );
			}
			// 다른 캐릭터로 바뀔 때
			else if( m_imageName != m_dialogInfo.m_imageName )
			{
				// 퇴장
				SetCharacterHide();
			
				// 이전의 이름은 출력이 안된다
				m_nameLabel.gameObject.SetActive( false );
			}

			// Remembered so that the next line by the same speaker skips any transition.
			m_imageName = m_dialogInfo.m_imageName;
		}

		// 설명문이 있을 때만 설정 수행
		if( m_dialogInfo.m_explain != string.Empty )
		{
			m_explainFrame.gameObject.SetActive( true );

			m_explain.gameObject.SetActive( true );
			string path = "Textures/Chat/" + m_dialogInfo.m_explain;
			m_explain.mainTexture = (Texture)Resources.Load( path, typeof( Texture ) );
			// The explanation texture is sized to its native pixels.
			m_explain.width = m_explain.mainTexture.width;
			m_explain.height = m_explain.mainTexture.height;
		}
		else
		{
			m_explainFrame.gameObject.SetActive( false );
			m_explain.gameObject.SetActive( false );
		}
	}

	// SetEffect() 설정하면 대화창 인물 퇴장 연출
	public void SetEffect( float time, bool whiteIn, bool whiteOut, bool blackIn, bool blackOut )
	{
		m_effectSprite.SetEffect( time, whiteIn, whiteOut, blackIn, blackOut );

		// Any screen effect also ends the talk and slides the character out.
		EndTalk();
	}

	// 대화 종료 // 퇴장
	public void EndTalk()
	{
		m_endTalk = true;
	
		// 퇴장
		SetCharacterHide();
		
		m_imageName = string.Empty;

		m_chatLabel.SetText( string.Empty );
		m_nameLabel.SetText( string.Empty );
	}
	
	/// <summary>
	/// The first tap finishes the typing. Only a tap after the line is complete sends
	/// EndTalkDialog. Taps are ignored during transitions or after EndTalk.
	/// </summary>
	private void ClickNext()
	{
		// 이미 퇴장하고 있는 상황
		if( m_endTalk == true )
			return;

		// 캐릭터 나타나고 있는 중
		if( m_characterAppearEffect == true || m_characterHideEffect == true )
			return;
		
		if( m_endDialog == true )
		{
			// 대화 종료 이벤트 전송
			FFMonoBehaviourManager.Instance.SendEventActionMessage( ActionEventMessage.EndTalkDialog );
		}
		else
		{
			// 대화가 아직 다 출력 안됬다면 강제로 다 출력
			m_endDialog = true;
			m_chatLabel.SetText( m_chat );
		}
	}

	private void SetCharacterAppear()
	{
		// 등장 시간
		m_characterAppearEffect = true;
		m_currTime = 0f;
		
		// 색상 0 처리
		m_currColor.a = 0f;
		m_characterImage.color = m_currColor;
		
		// 처음 등장 위치 설정
		m_characterImage.transform.localPosition = m_hidePos;	
	}

	private void SetCharacterHide()
	{
		// 퇴장 시간
		m_characterHideEffect = true;
		m_currTime = 0f;
		
		// 색상 255 처리
		m_currColor.a = 1f;
		m_characterImage.color = m_currColor;
		
		// 처음 퇴장 위치 설정
		m_characterImage.transform.localPosition = m_appearPos;		
	}

	public void ChatSkip()
	{
		FFMonoBehaviourManager.Instance.SendEventActionMessage( ActionEventMessage.ChatSkip );
	}

	public void SetBackImaage( string imageName )
	{
		// An empty name clears the background and loads nothing.
		if( imageName == string.Empty )
		{
			m_backImage.mainTexture = null;
		}
		else
		{
			string path = "Textures/BackGround/" + imageName;
			m_backImage.mainTexture = (Texture)Resources.Load( path, typeof( Texture ) );
		}
	}
}
