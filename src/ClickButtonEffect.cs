using UnityEngine;

/// <summary>
/// The pointer a quest step puts on what the player must press; Release takes it away.
/// </summary>
public class ClickButtonEffect : MonoBehaviour
{
	private GameObject m_labelEffect;	// 라벨 강조

	// 버튼 위에 손가락
	public void SetButton(string buttonIndex, int arrayIndex)
	{
		Attach(gameObject, UIControllManager.Instance.GetCustomButton(buttonIndex, arrayIndex).transform, "Finger");
	}

	// 버튼 강조
	public void SetHighlightButton(string buttonIndex, int arrayIndex)
	{
		Attach(gameObject, UIControllManager.Instance.GetCustomButton(buttonIndex, arrayIndex).transform, "Highlight");
	}

	// 라벨 강조. 버튼 강조와 함께 쓰이니 따로 만든다.
	public void SetLabel(string labelIndex)
	{
		m_labelEffect = new GameObject("LabelEffect");
		m_labelEffect.AddComponent<UISprite>();
		Attach(m_labelEffect, UIControllManager.Instance.GetCustomLabel(labelIndex).transform, "Highlight");
	}

	// 타일 위에
	public void SetButton(Tile tile)
	{
		transform.position = tile.pos;
	}

	// 대상의 자식이 되어 대상 위에 보인다.
	private void Attach(GameObject effect, Transform target, string spriteName)
	{
		effect.GetComponent<UISprite>().spriteName = spriteName;
		effect.transform.parent = target;
		effect.transform.localPosition = Vector3.zero;
	}

	public void Release()
	{
		if(m_labelEffect)
			Destroy(m_labelEffect);
		Destroy(gameObject);
	}
}
