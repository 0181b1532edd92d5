using System;
using CodeStage.AntiCheat.ObscuredTypes;

[Serializable]
public class GameRecord {
	public ObscuredInt rebornNum;
	public ObscuredInt deathNum;
	// 전체 킬 수: 0 Punk, 1 Cadre, 2 Boss, 3 DevilKing
	public ObscuredInt totalKillNum0, totalKillNum1, totalKillNum2, totalKillNum3;
}
