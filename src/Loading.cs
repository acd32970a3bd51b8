using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

/// 로딩 씬 처리
public class Loading : FFMonoBehaviour
{
	private static Loading instance;
	public static Loading Instance
	{
		get
		{
			return instance;
		}	
	}

	// 로딩 상태
	public enum LoadingState
	{
		FadeIn,
		Loading,
		FadeOut,
		Max,
	}
	private LoadingState m_state = LoadingState.FadeIn;

	private float m_alpha = 0f; // 로딩씬 투명도

	public UISprite m_background; // 배경
	
	// UI
	private UIRoot m_uiRoot; // ui 루트 임시 보관용
	private string m_loadingScene;
	public UILabel m_percent; // 로딩 퍼센트
	public UISlider m_progress; // 로딩 슬라이드

	/// <summary>
	/// Builds its own UIRoot sized 600x1024 and parents itself under it, so the overlay survives
	/// scene loads on its own.
	/// </summary>
	public override void Awake()
	{
		base.Awake();

		// 이미 씬에 로딩되어 있음
		if (instance)
		{
			return;
		}

		// 홀더 생성
		instance = this;
		
		//	UI 초기화
		GameObject uiRootObject = new GameObject("LoadingUiRoot");
		m_uiRoot = uiRootObject.AddComponent<UIRoot>();
		m_uiRoot.scalingStyle = UIRoot.Scaling.ConstrainedOnMobiles;
		m_uiRoot.manualHeight = 1024;
		m_uiRoot.fitHeight = false;
		m_uiRoot.manualWidth = 600;
		m_uiRoot.fitWidth = false;
		
		// UiRoot 는 2개가 있을 수 없으니 콜라이더도 검색을 못함
		// 임시로 같은 포지션 잡아줌
		UIRoot newUiRoot = Util.GetUiRoot();
		m_uiRoot.transform.position = newUiRoot.transform.position;

		transform.parent = m_uiRoot.transform;
		transform.localPosition = new Vector3( 0f, 0f, 0f );


	}

	// 시작 함수
	public void Start()
	{
		// 페이드 인으로 시작
		m_state = LoadingState.FadeIn;

		// 씬이 넘어가도 말아주셔~~~~
		DontDestroyOnLoad( m_uiRoot );

		// 로딩 중 클릭 차단
		UIControllManager.Instance.BlockClick( true, string.Empty );

		// 로딩 씬 실행 상황 많기 때문에 지워준다 미리
		FFMonoBehaviourManager.Instance.ResetGuiPanel();

		// 초기화
		m_alpha = 0f;
	}

	public void Update()
	{
		switch( m_state )
		{
			// 알파 값 조금씩 올려준다
		case LoadingState.FadeIn:
			// Alpha steps by 0.05 per frame, not per second, so each fade takes about 20 frames
			// whatever the frame rate.
			m_alpha += 0.05f;
			m_background.color = new Color( 0f, 0f, 0f, m_alpha );
			
			if( m_alpha >= 1f )
			{
				// 알파값 완전히 보이도록 강제
				m_alpha = 1f;
				m_background.color = new Color( 0f, 0f, 0f, m_alpha );

				// 로딩 슬라이드 활성화
				m_progress.gameObject.SetActive( true );

				// 로딩 실행
				StartCoroutine( "LoadingScene" );

				// 로딩중 전환
				m_state = LoadingState.Loading;
			}
			break;

			// 로딩 중						
			// 로딩히 끝나면 페이드 아웃 상태로 전화
		case LoadingState.Loading:
			break;

		case LoadingState.FadeOut:
			m_alpha -= 0.05f;
			m_background.color = new Color( 0f, 0f, 0f, m_alpha );
			
			if( m_alpha <= 0f )
			{
				// State is set to Max first so that this branch runs only once before the root is
				// destroyed.
				m_state = LoadingState.Max;

				// 임시 변수 0 처리
				m_alpha = 0f;
				m_background.color = new Color( 0f, 0f, 0f, m_alpha );

				// 클릭 허용
				UIControllManager.Instance.BlockClick( false, string.Empty );

				// 메모리 정리
				GC.Collect();
				
				// 로딩 화면 제거
				Destroy( m_uiRoot.gameObject );
			}
			break;
		}			
	}

	// 로딩 비동기 처리
	private IEnumerator LoadingScene()
	{
		// 유니티 로딩 실행
		AsyncOperation m_async = SceneManager.LoadSceneAsync( m_loadingScene );

		while( m_async.isDone == false )
		{
			// 로딩 퍼센트 갱신
			float percent = m_async.progress * 100f;
			// Shows a bare number, for example 0.9 becomes "90"; the final value adds "%".
			int percentRounded = Mathf.RoundToInt( percent );
			m_percent.text = percentRounded.ToString();
			
			// 슬라이드 갱신
			m_progress.value = m_async.progress;
			
			yield return null;
		}
		
		// 로딩 퍼센트 갱신
		m_percent.text = "100%";
		
		// 슬라이드 갱신
		m_progress.value = 1f;
		
		// fade out 효과 들어가기
		m_state = LoadingState.FadeOut;
	}

	// 로딩 씬으로 넘어갈 이름
	public string loadingScene
	{
		get{ return m_loadingScene; }
		set{ m_loadingScene = value; }
	}	
}
