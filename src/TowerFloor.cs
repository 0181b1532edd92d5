using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The floor map: 45 TileSlots (9 across, 5 down, index y*9+x) bound to the current floor, and the
/// path the player taps out from his tile.
/// </summary>
public class TowerFloor : MonoBehaviour {

	public static TowerFloor Instance;

	public TileSlot[] tileSlot;
	// Used to make the 45 slots in Awake when the scene gives none.
	public TileSlot tilePrefab;
	public float tileSize = 1f;

	void Awake() {
		if ((tileSlot == null || tileSlot.Length == 0) && tilePrefab != null)
			MakeSlots();
	}

	void OnEnable() {
		Instance = this;
		Refresh();
	}

	void MakeSlots() {
		tileSlot = new TileSlot[45];
		for (int i = 0; i < 45; i++) {
			TileSlot slot = (TileSlot)Instantiate(tilePrefab);
			slot.name = "tile" + i;
			slot.gameObject.SetActive(true);
			slot.transform.SetParent(transform, false);
			slot.transform.localPosition = new Vector3((i % 9 - 4) * tileSize, (2 - i / 9) * tileSize, 0);
			tileSlot[i] = slot;
		}
		// A template laid in the scene is not a tile itself.
		if (tilePrefab.transform.parent == transform)
			tilePrefab.gameObject.SetActive(false);
	}

	#region floor
	public void Refresh() {
		if (DataClass.Instance == null || tileSlot == null)
			return;

		UserData userData = DataClass.Instance.userData;
		if (string.IsNullOrEmpty(userData.playerPos))
			return;
		List<FloorTileData> floor = userData.GetFloorDataPlayerPos();
		if (floor == null)
			return;

		for (int i = 0; i < tileSlot.Length && i < floor.Count; i++)
			tileSlot[i].Init(i, floor[i]);

		GameData gameData = DataClass.Instance.gameData;
		if (gameData.selectedTileList == null)
			gameData.selectedTileList = new List<TileSlot>();
		gameData.selectedTileList.Clear();
		gameData.playerPosInSelectedTile = 0;

		UpdateMarks();
	}

	/// <summary>
	/// Drops the cleared tile's mark and shows it again from its data.
	/// </summary>
	public void EffectClear(int pos) {
		if (tileSlot == null || pos < 0 || pos >= tileSlot.Length)
			return;

		TileSlot slot = tileSlot[pos];
		if (slot.fogObj != null)
			slot.fogObj.SetActive(false);

		List<FloorTileData> floor = DataClass.Instance.userData.GetFloorDataPlayerPos();
		if (floor != null && pos < floor.Count)
			slot.Init(pos, floor[pos]);

		UpdateMarks();
	}

	void UpdateMarks() {
		TowerData towerData = DataClass.Instance.userData.GetTowerDataPlayerPos();
		List<TileSlot> path = DataClass.Instance.gameData.selectedTileList;

		for (int i = 0; i < tileSlot.Length; i++) {
			tileSlot[i].SetPlayer(towerData != null && i == towerData.playerPos);
			tileSlot[i].SetPath(path != null && path.Contains(tileSlot[i]));
		}
	}
	#endregion

	#region path
	/// <summary>
	/// A tile next to the path's end (or the player's tile) joins the path; a tile already on it
	/// cuts the path after it; the player's tile clears it.
	/// </summary>
	public void SelectTile(TileSlot slot) {
		GameData gameData = DataClass.Instance.gameData;
		TowerData towerData = DataClass.Instance.userData.GetTowerDataPlayerPos();
		if (towerData == null)
			return;

		if (gameData.selectedTileList == null)
			gameData.selectedTileList = new List<TileSlot>();
		List<TileSlot> path = gameData.selectedTileList;

		int at = path.IndexOf(slot);
		if (at >= 0) {
			path.RemoveRange(at + 1, path.Count - at - 1);
		} else if (slot.tileNum == towerData.playerPos) {
			path.Clear();
		} else {
			int last = path.Count > 0 ? path[path.Count - 1].tileNum : (int)towerData.playerPos;
			if (!IsNeighbour(last, slot.tileNum))
				return;
			path.Add(slot);
		}

		DCUtility.soundPopAtOrigin("click");
		UpdateMarks();
	}

	static bool IsNeighbour(int a, int b) {
		int ax = a % 9, ay = a / 9, bx = b % 9, by = b / 9;
		return Mathf.Abs(ax - bx) + Mathf.Abs(ay - by) == 1;
	}

	public void ButtonActMove() {
		GameData gameData = DataClass.Instance.gameData;
		if (gameData.selectedTileList == null || gameData.selectedTileList.Count == 0)
			return;

		gameData.playerPosInSelectedTile = 0;
		GameControl.Instance.fsm.SendEvent("MOVE");
	}
	#endregion
}
