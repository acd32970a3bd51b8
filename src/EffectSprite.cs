using UnityEngine;

/// <summary>
/// The full-screen white or black sprite of the dialogue. "In" fades it away (the screen appears),
/// "Out" fades it in (the screen goes white or black); when the time is up it sends EndChatEffect.
/// </summary>
public class EffectSprite : MonoBehaviour
{
	public UISprite m_sprite;

	private float m_time;	// 연출 시간
	private float m_currTime;
	private float m_startAlpha;
	private float m_endAlpha;
	private bool m_play = false;

	public void Reset()
	{
		m_play = false;
		m_sprite.alpha = 0f;
		gameObject.SetActive(false);
	}

	public void SetEffect(float time, bool whiteIn, bool whiteOut, bool blackIn, bool blackOut)
	{
		gameObject.SetActive(true);
		m_sprite.spriteName = (whiteIn || whiteOut) ? "White" : "Black";
		m_startAlpha = (whiteIn || blackIn) ? 1f : 0f;
		m_endAlpha = (whiteOut || blackOut) ? 1f : 0f;
		m_sprite.alpha = m_startAlpha;

		m_time = time;
		m_currTime = 0f;
		m_play = true;
	}

	public void Update()
	{
		if(m_play == false)
			return;

		m_currTime += Time.deltaTime;
		float rate = m_time > 0f ? Mathf.Clamp01(m_currTime / m_time) : 1f;
		m_sprite.alpha = m_startAlpha + (m_endAlpha - m_startAlpha) * rate;

		if(rate < 1f)
			return;

		// 다 걷힌 화면은 치운다.
		m_play = false;
		gameObject.SetActive(m_endAlpha > 0f);
		FFMonoBehaviourManager.Instance.SendEventActionMessage(ActionEventMessage.EndChatEffect);
	}
}
