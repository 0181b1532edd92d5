/// <summary>
/// Mob ranks; their order indexes MobData.gradeRate, one rate per value.
/// </summary>
public enum MobGradeType {
	Punk,
	Cadre,
	Boss,
	DevilKing,
	Interviewer,
}
