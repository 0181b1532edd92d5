using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One tile of the 9 x 5 floor map: shows its type, the player, the path and the fog mark; a tap
/// adds it to the path while the state machine is in "floor".
/// </summary>
public class TileSlot : MonoBehaviour {

	public int tileNum;
	public FloorTileData tileData;

	public Text typeText;
	public GameObject fogObj;
	public GameObject pathMark;
	public GameObject playerMark;

	public void Init(int num, FloorTileData data) {
		tileNum = num;
		tileData = data;

		typeText.text = data.tileType == FloorTileType.Empty ? string.Empty : data.tileType.ToString();
		// Whatever still waits on the tile is marked until it is cleared.
		fogObj.SetActive(data.tileType != FloorTileType.Empty);
	}

	public void SetPlayer(bool on) {
		playerMark.SetActive(on);
		if (on)
			fogObj.SetActive(false);
	}

	public void SetPath(bool on) {
		pathMark.SetActive(on);
	}

	void OnMouseDown() {
		if (GameControl.Instance.fsm.ActiveStateName != "floor")
			return;

		TowerFloor.Instance.SelectTile(this);
	}
}
