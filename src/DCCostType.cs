/// <summary>
/// Kinds of price; notAvailable is the default value, zero.
/// </summary>
public enum DCCostType {
	notAvailable,
	free,
	gold,
	dia,
}
