using UnityEngine;

/// <summary>
/// The battle camera: while active, dragging with the mouse held moves it over the map.
/// </summary>
public class CameraController : MonoBehaviour
{
	static CameraController instance;
	public static CameraController Instance
	{
		get { return instance; }
	}

	private bool m_active = true;

	public void Awake()
	{
		instance = this;
	}

	// 끄면 플레이어가 카메라를 움직일 수 없다.
	public void SetActive(bool active)
	{
		m_active = active;
	}

	public void Update()
	{
		if(!m_active || !Input.GetMouseButton(0))
			return;

		transform.position -= new Vector3(Input.GetAxis("Mouse X"), 0f, Input.GetAxis("Mouse Y"));
	}
}
