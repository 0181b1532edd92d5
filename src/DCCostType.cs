public enum DCCostType {
	notAvailable,
	free,
	gold,
	dia,
	crystal = dia,		// 프리미엄 재화의 다른 이름
}
