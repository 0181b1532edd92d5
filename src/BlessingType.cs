/// <summary>
/// Blessing kinds; CharData.UpdateFinalStat adds only ATK, DEF and CON to stats.
/// </summary>
public enum BlessingType {
	None = 0,
	ATK,
	DEF,
	CON,
	EXP,
	GoldCollect,
}
