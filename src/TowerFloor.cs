using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The floor map: 45 TileSlots (9 across, 5 down, index y*9+x) bound to the current floor, and the
/// path the player taps out from his tile.
/// </summary>
public class TowerFloor : MonoBehaviour {

	public static TowerFloor Instance;

	public TileSlot[] tileSlot;

	void OnEnable() {
		Instance = this;
		Refresh();
	}

	#region floor
	public void Refresh() {
		List<FloorTileData> floor = DataClass.Instance.userData.GetFloorDataPlayerPos();
		for (int i = 0; i < tileSlot.Length; i++)
			tileSlot[i].Init(i, floor[i]);

		GameData gameData = DataClass.Instance.gameData;
		gameData.selectedTileList.Clear();
		gameData.playerPosInSelectedTile = 0;

		UpdateMarks();
	}

	/// <summary>
	/// Shows the cleared tile again from its data, which drops its mark.
	/// </summary>
	public void EffectClear(int pos) {
		tileSlot[pos].Init(pos, DataClass.Instance.userData.GetFloorDataPlayerPos()[pos]);

		UpdateMarks();
	}

	void UpdateMarks() {
		TowerData towerData = DataClass.Instance.userData.GetTowerDataPlayerPos();
		List<TileSlot> path = DataClass.Instance.gameData.selectedTileList;

		for (int i = 0; i < tileSlot.Length; i++) {
			tileSlot[i].SetPlayer(i == towerData.playerPos);
			tileSlot[i].SetPath(path.Contains(tileSlot[i]));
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
		if (gameData.selectedTileList.Count == 0)
			return;

		gameData.playerPosInSelectedTile = 0;
		GameControl.Instance.fsm.SendEvent("MOVE");
	}
	#endregion
}
