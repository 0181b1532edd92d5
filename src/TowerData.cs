using System;
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

[Serializable]
public class TowerData {
	const int width = 9, height = 5;

	public string id;
	public ObscuredInt currentFloorNum;
	public ObscuredInt maxFloor;			// 도달한 최고 층
	public ObscuredInt bossDefeatFloor;
	public ObscuredInt playerPos;
	public List<FloorTileData> tileData;
	public TowerRecord towerRecord;

	public TowerData() {;}

	public TowerData(TowerOriginalData original) {
		id = original.id;
		towerRecord = new TowerRecord();
		TowerRebuild();
	}

	public TowerOriginalData GetOriginal() {
		return TowerOriginalData.dict[id];
	}

	public static int GetPosIndex(int x, int y) {
		return y * width + x;
	}

	/// <summary>
	/// Back to floor 0 on the down stair (tile 18) with a new floor; the climb's record restarts.
	/// </summary>
	public void TowerRebuild() {
		currentFloorNum = 0;
		playerPos = 18;
		BuildNewFloor(0);
		towerRecord.ResetTowerData();
	}

	public int GetMobLevelAtFloor(int floor) {
		return Mathf.Max(0, Mathf.FloorToInt(GetOriginal().mobLevelCurve.RangeEvaluate(floor)));
	}

	/// <summary>
	/// 45 tiles: down stair at 18 (where a climb arrives), up stair at 26 (where a descent
	/// arrives), mobs always at 19 and 25; 25 holds the boss every fifth floor and the devil king
	/// every hundredth; the rest at random.
	/// </summary>
	public void BuildNewFloor(int floor) {
		TowerOriginalData ori = GetOriginal();
		if (tileData == null)
			tileData = new List<FloorTileData>();
		tileData.Clear();

		for (int i = 0; i < width * height; i++) {
			FloorTileData tile = new FloorTileData();
			if (i == 18)
				tile.tileType = FloorTileType.DownStair;
			else if (i == 26)
				tile.tileType = FloorTileType.UpStair;
			else if (i == 25 && (floor + 1) % 100 == 0)
				tile.tileType = FloorTileType.DevilKing;
			else if (i == 25 && (floor + 1) % 5 == 0)
				tile.tileType = FloorTileType.Boss;
			else if (i == 19 || i == 25)
				tile.tileType = FloorTileType.Mob;
			else
				tile.tileType = RandomTileType();

			switch (tile.tileType) {
			case FloorTileType.Mob:
				tile.mobID = ori.mobList[UnityEngine.Random.Range(0, ori.mobList.Length)];
				tile.mobNum = Mathf.Max(1, Mathf.FloorToInt(ori.monNumCurve.RangeEvaluate(floor)));
				break;
			case FloorTileType.Boss:
			case FloorTileType.DevilKing:
				tile.mobID = PickBoss(ori.bossMobList, tile.tileType == FloorTileType.Boss ? MobGradeType.Boss : MobGradeType.DevilKing);
				tile.mobNum = 1;
				break;
			}
			tileData.Add(tile);
		}
	}

	static FloorTileType RandomTileType() {
		int rand = UnityEngine.Random.Range(0, 100);
		if (rand < 45) return FloorTileType.Mob;
		if (rand < 75) return FloorTileType.Empty;
		if (rand < 85) return FloorTileType.Treasure;
		if (rand < 94) return FloorTileType.Recovery;
		return FloorTileType.TownPotal;
	}

	// A boss of the grade from the list; any of the list when none has it.
	static string PickBoss(string[] ids, MobGradeType grade) {
		List<string> found = new List<string>();
		foreach (string mobId in ids) {
			if (MobOriginalData.dict.ContainsKey(mobId) && MobOriginalData.dict[mobId].gradeType == grade)
				found.Add(mobId);
		}
		if (found.Count == 0)
			found.AddRange(ids);
		return found[UnityEngine.Random.Range(0, found.Count)];
	}
}
