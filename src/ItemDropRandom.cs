using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// A random original of each kind: boxes, shop stock (equipment that is not a boss item) and
/// boss items.
/// </summary>
public static class ItemDropRandom {
	public static ItemOriginalData GetBoxItem() {
		return Pick(i => i.category == ItemCategory.Box);
	}

	public static ItemOriginalData GetShopItem() {
		return Pick(i => !i.isBossItem && (i.category == ItemCategory.Weapon || i.category == ItemCategory.Armor));
	}

	public static ItemOriginalData GetBossItem() {
		return Pick(i => i.isBossItem);
	}

	static ItemOriginalData Pick(Func<ItemOriginalData, bool> match) {
		List<ItemOriginalData> found = ItemOriginalData.list.Where(match).ToList();
		if (found.Count == 0)
			return null;
		return found[UnityEngine.Random.Range(0, found.Count)];
	}
}
