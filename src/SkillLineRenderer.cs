using UnityEngine;

/// <summary>
/// A textured beam from its start to its end, bowed up by its height in the middle, narrowing from
/// its start width to its end width; its texture is tiled TexNum times and scrolls by the UV
/// animation times the speed. It stays hidden until Show.
/// </summary>
public class SkillLineRenderer : MonoBehaviour
{
	public Renderer m_renderer;

	public Vector3 m_startPos;
	public Vector3 m_endPos;
	float m_height;
	float m_startWidth;
	float m_endWidth;
	float m_texNumX = 1.0f;
	float m_texNumY = 1.0f;
	float m_uvAnimationX;
	float m_uvAnimationY;
	float m_aniSpeed;

	public void SetStart(Vector3 pos)
	{
		m_startPos = pos;
		transform.position = pos;
	}

	public void SetHeight(float height)
	{
		m_height = height;
	}

	public void SetWidth(float startWidth, float endWidth)
	{
		m_startWidth = startWidth;
		m_endWidth = endWidth;
	}

	public void SetTexture(string textureName)
	{
		m_renderer.material.mainTexture = Resources.Load("Textures/Effect/" + textureName, typeof(Texture)) as Texture;
	}

	public void SetAniSpeed(float speed)
	{
		m_aniSpeed = speed;
	}

	public void SetTexNum(float x, float y)
	{
		m_texNumX = x;
		m_texNumY = y;
	}

	public void SetUvAnimation(float x, float y)
	{
		m_uvAnimationX = x;
		m_uvAnimationY = y;
	}

	public void Show(bool show)
	{
		gameObject.SetActive(show);
	}

	// 끝이 대상을 따라간다.
	public void ProcessEnd(Vector3 pos)
	{
		m_endPos = pos;
	}
}
