using System;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

[Serializable]
public class ItemData {
	public string id;
	public string uid;				// 같은 아이템인지 구분 (저장, 복사 후에도 유지)
	public ObscuredInt level;
	public ItemGradeType gradeType;
	public ObscuredInt overlapCount;
	public ObscuredInt val;

	// options
	public ObscuredInt hp, atk, def, con;
	public ObscuredFloat criRatio, criDamage, avoidRatio, goldRatio;

	public ItemData() {;}

	/// <summary>
	/// Value from the original's sNameVal for the grade; equipment rolls its options at the level,
	/// one extra option for each grade above Common.
	/// </summary>
	public ItemData(ItemOriginalData original, int level, ItemGradeType grade) {
		AppData ad = DataClass.Instance.appData;
		id = original.id;
		uid = Guid.NewGuid().ToString("N");
		this.level = level;
		gradeType = grade;
		overlapCount = 1;
		val = original.sNameVal[Mathf.Min((int)grade, original.sNameVal.Length - 1)].val;

		int extra = (int)grade;
		switch (original.category) {
		case ItemCategory.Weapon:
			atk = val + Roll(ad.itemOptionAtk);
			if (extra > 0) con = Roll(ad.itemOptionCon);
			if (extra > 1) criRatio = ad.itemOptionCriRatio.RangeEvaluate(level);
			if (extra > 2) criDamage = ad.itemOptionCriDamage.RangeEvaluate(level);
			if (extra > 3) goldRatio = ad.itemOptionGoldRatio.RangeEvaluate(level);
			break;
		case ItemCategory.Armor:
			def = val + Roll(ad.itemOptionDef);
			hp = Roll(ad.itemOptionHP);
			if (extra > 0) con = Roll(ad.itemOptionCon);
			if (extra > 1) avoidRatio = ad.itemOptionAvoidRatio.RangeEvaluate(level);
			if (extra > 2) hp += Roll(ad.itemOptionHP);
			if (extra > 3) goldRatio = ad.itemOptionGoldRatio.RangeEvaluate(level);
			break;
		}
	}

	int Roll(RangeCurve curve) {
		return Mathf.RoundToInt(curve.RangeEvaluate(level));
	}

	public ItemOriginalData GetOriginal() {
		return ItemOriginalData.dict[id];
	}

	public static ItemCategory WhichCategory(ItemData data) {
		return data.GetOriginal().category;
	}

	public static bool IsEqual(ItemData a, ItemData b) {
		if (a == null || b == null)
			return false;
		return a == b || (a.uid != null && a.uid == b.uid);
	}

	/// <summary>
	/// Tier 0 is the shop, 2 a boss: the best of tier+1 rolls, so a higher tier gets better odds.
	/// </summary>
	public static ItemGradeType GetItemGrade(int tier) {
		int roll = 0;
		for (int i = 0; i <= tier; i++)
			roll = Mathf.Max(roll, UnityEngine.Random.Range(0, 100));
		if (roll < 60) return ItemGradeType.Common;
		if (roll < 85) return ItemGradeType.Uncommon;
		if (roll < 95) return ItemGradeType.Rare;
		if (roll < 99) return ItemGradeType.Epic;
		return ItemGradeType.Legendary;
	}

	/// <summary>
	/// A potion heals every living hero by its value; one is taken from the stack and the last one
	/// leaves the inventory.
	/// </summary>
	public void Use() {
		UserData ud = DataClass.Instance.userData;
		if (WhichCategory(this) == ItemCategory.Potion) {
			for (int i = 0; i < ud.charData.Count; i++) {
				if (ud.charData[i].CurrentHp > 0)
					ud.charData[i].CurrentHp += val;
			}
		}

		overlapCount--;
		if (overlapCount <= 0)
			ud.inventory.Remove(this);
	}
}
