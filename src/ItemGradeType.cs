/// <summary>
/// Item grades, lowest first; the number counts extra rolled options.
/// </summary>
public enum ItemGradeType {
	Common,
	Uncommon,
	Rare,
	Epic,
	Legendary,
}
