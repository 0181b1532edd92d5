using System;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

[Serializable]
public class FloorTileData {
	public FloorTileType tileType;
	public string mobID;
	public ObscuredInt mobNum;

	/// <summary>
	/// A mob tile shows what it really is when stepped on: mostly mobs, else empty, treasure or
	/// recovery. The tile keeps the result.
	/// </summary>
	public FloorTileType RandomChangeOfMobTile() {
		int rand = UnityEngine.Random.Range(0, 100);
		if (rand < 70)
			tileType = FloorTileType.Mob;
		else if (rand < 85)
			tileType = FloorTileType.Empty;
		else if (rand < 93)
			tileType = FloorTileType.Treasure;
		else
			tileType = FloorTileType.Recovery;
		return tileType;
	}
}
