using UnityEngine;

/// <summary>
/// The player's taps on the battle map: a tap on a tile or on the unit standing there sends
/// ClickTile {vertical, horizontal} and goes to the battle. While enableClickTile is set (a
/// quest's forced tap) only that tile answers.
/// </summary>
public class InputManager : MonoBehaviour
{
	public Tile enableClickTile { get; set; }

	public void Update()
	{
		if(!Input.GetMouseButtonDown(0) || Camera.main == null)
			return;

		RaycastHit hit;
		if(!Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit))
			return;

		Tile tile = hit.collider.GetComponent<Tile>();
		Unit unit = hit.collider.GetComponent<Unit>();
		if(unit != null)
			tile = unit.GetCurrTile();
		if(tile == null)
			return;
		if(enableClickTile != null && tile != enableClickTile)
			return;

		FFMonoBehaviourManager.Instance.SendEventActionMessage(ActionEventMessage.ClickTile, tile.vertical, tile.horizontal);
		BattleScene.Instance.ClickTile(tile);
	}
}
