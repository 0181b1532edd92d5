using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One tile of the 9 x 5 floor map: shows its type, the player, the path and the fog mark; a tap
/// adds it to the path while the state machine is in "floor".
/// </summary>
public class TileSlot : MonoBehaviour {

	public int tileNum;
	public FloorTileData tileData;

	public SpriteRenderer tileRenderer;
	public Text typeText;
	public GameObject fogObj;
	public GameObject pathMark;
	public GameObject playerMark;
	// Sprites by FloorTileType value; left empty the renderer keeps its sprite.
	public Sprite[] typeSprites;

	public void Init(int num, FloorTileData data) {
		tileNum = num;
		tileData = data;

		if (data == null)
			return;

		int type = (int)data.tileType;
		if (tileRenderer != null && typeSprites != null && type < typeSprites.Length && typeSprites[type] != null)
			tileRenderer.sprite = typeSprites[type];
		if (typeText != null)
			typeText.text = data.tileType == FloorTileType.Empty ? string.Empty : data.tileType.ToString();
		// Whatever still waits on the tile is marked until it is cleared.
		if (fogObj != null)
			fogObj.SetActive(data.tileType != FloorTileType.Empty);
	}

	public void SetPlayer(bool on) {
		if (playerMark != null)
			playerMark.SetActive(on);
		if (on && fogObj != null)
			fogObj.SetActive(false);
	}

	public void SetPath(bool on) {
		if (pathMark != null)
			pathMark.SetActive(on);
	}

	void OnMouseDown() {
		if (GameControl.Instance == null || GameControl.Instance.fsm == null || GameControl.Instance.fsm.ActiveStateName != "floor")
			return;

		if (TowerFloor.Instance != null)
			TowerFloor.Instance.SelectTile(this);
	}
}
