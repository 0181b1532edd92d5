/// <summary>
/// What a floor map tile holds; JSON stores it by name.
/// </summary>
public enum FloorTileType {
	Empty,
	Mob,
	Boss,
	DevilKing,
	Recovery,
	Treasure,
	TownPotal,
	UpStair,
	DownStair,
}
