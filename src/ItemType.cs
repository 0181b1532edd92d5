// 캐릭터 특기 (CharStat.spc)
public enum ItemType {
	None,
	Sword,
	Bow,
	Staff,
	Axe,
}
