using UnityEngine;

/// <summary>
/// The pointer a quest step puts on what the player must press; Release takes it away.
/// </summary>
public class ClickButtonEffect : MonoBehaviour
{
	// 타일 위에
	public void SetButton(Tile tile)
	{
		transform.position = tile.pos;
	}

	public void Release()
	{
		Destroy(gameObject);
	}
}
