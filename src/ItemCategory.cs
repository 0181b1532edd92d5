public enum ItemCategory {
	Potion,
	Weapon,		// CharData.atkItem
	Armor,		// CharData.defItem
	Box,
}
