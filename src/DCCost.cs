/*
 * A price, as a currency type (or free or not available) and an amount held in an ObscuredInt.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;

[Serializable]
public class DCCost {
	public DCCostType type;
	public ObscuredInt amount;

	public DCCost() {;}

	public DCCost(DCCostType type, int amount) {
		this.type = type;
		this.amount = amount;
	}
}
