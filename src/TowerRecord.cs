using System;
using CodeStage.AntiCheat.ObscuredTypes;

[Serializable]
public class TowerRecord {
	// floor
	public ObscuredInt floorKillNum0, floorKillNum1, floorKillNum2, floorKillNum3;
	public ObscuredInt floorTotalDamage;
	public ObscuredInt floorTotalExp;
	public ObscuredInt floorTotalGold;
	public ObscuredFloat floorPlayTime;

	// tower (one climb)
	public ObscuredInt towerKillNum0, towerKillNum1, towerKillNum2, towerKillNum3;
	public ObscuredFloat towerPlayTime;

	// clear records, kept across climbs (tower unlocks count the clears)
	public ObscuredInt towerClearNum;
	public ObscuredFloat lastTowerClearTime;
	public ObscuredFloat allTimeShortestTowerClearTime;

	public void ResetFloorData() {
		floorKillNum0 = floorKillNum1 = floorKillNum2 = floorKillNum3 = 0;
		floorTotalDamage = floorTotalExp = floorTotalGold = 0;
		floorPlayTime = 0f;
	}

	/// <summary>
	/// Resets the floor and the climb; the clear records stay.
	/// </summary>
	public void ResetTowerData() {
		ResetFloorData();
		towerKillNum0 = towerKillNum1 = towerKillNum2 = towerKillNum3 = 0;
		towerPlayTime = 0f;
	}
}
