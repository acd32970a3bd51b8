using UnityEngine;

/// <summary>
/// One cue of a skill direction: its kind and its start on the 0..1 timeline. Once the timeline
/// reaches the start the cue plays, once, and then runs each frame until it says it is done.
/// </summary>
public class DirectionBasic
{
	protected DirectionIndex m_directionIndex = DirectionIndex.None;
	protected float m_value = 0.0f;
	protected bool m_end = false;
	protected bool m_play = false;

	public void Init(DirectionIndex directionIndex, float value)
	{
		m_directionIndex = directionIndex;
		m_value = value;
	}

	public DirectionIndex GetDirectionIndex()
	{
		return m_directionIndex;
	}

	public float GetValue()
	{
		return m_value;
	}

	// 처음부터 다시 재생할 수 있게.
	public virtual void DirectionStart()
	{
		m_end = false;
		m_play = false;
	}

	public virtual void DirectionEnd()
	{
		m_play = false;
	}

	// 시작 시간이 되면 처음 한 번 Play.
	public virtual bool IsStart(float value)
	{
		if(value < m_value)
		{
			return false;
		}
		if(m_play == false)
		{
			m_play = true;
			Play();
		}
		return true;
	}

	public virtual bool IsEnd()
	{
		return m_end;
	}

	public virtual void Play()
	{
	}

	public virtual void ProcessPlay(float value)
	{
	}

	public virtual void Release()
	{
	}

	public virtual void ShowInfo()
	{
	}

	public virtual void EditDirection()
	{
	}
}
