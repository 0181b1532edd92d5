public enum BlessingType {
	None = 0,
	NONE = None,
	none = None,
	null_ = None,
	ATK,
	DEF,
	CON,
	EXP,
	GoldCollect,
}
