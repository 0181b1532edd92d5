/*
 * Holds the town's three buildings, shop, mercenary guild and temple, each with an obscured level
 * and experience, plus the shop stock and mercenary roster. Investing turns a cost into
 * experience. The experience setters convert it into levels using per-level requirement curves
 * from appData, and each level setter shows a level-up toast, bumps achievements and raises its
 * change event. RechargeShop and RechargeMerc rebuild the stock and roster at the current level
 * and restart their 60-second timers.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

[System.Serializable]
public class TownData {
	public ObscuredInt shopLevel;			public int ShopLevel {
			set {
				// A toast appears only when the value really changes, but the achievement checks
				// and OnShopLevelChange run on every set.
				if (shopLevel != value)
					ToasterMgsTownLvUp(1, value);
				shopLevel = value;
				// Each threshold achievement is increased when first reached; later sets skip it
				// once isComplete is true.
				if (shopLevel >= 10 && !DCAchievementManager.Instance.GetAchieveEntityByName("hellStallLv10").isComplete)
					DCAchievementManager.Instance.GetAchieveEntityByName("hellStallLv10").Increase();
				if (shopLevel >= 50 && !DCAchievementManager.Instance.GetAchieveEntityByName("hellStallLv50").isComplete)
					DCAchievementManager.Instance.GetAchieveEntityByName("hellStallLv50").Increase();
				if (shopLevel >= 100 && !DCAchievementManager.Instance.GetAchieveEntityByName("hellStallLv100").isComplete)
					DCAchievementManager.Instance.GetAchieveEntityByName("hellStallLv100").Increase();
				if (shopLevel >= 500 && !DCAchievementManager.Instance.GetAchieveEntityByName("hellStallLv500").isComplete)
					DCAchievementManager.Instance.GetAchieveEntityByName("hellStallLv500").Increase();
				OnShopLevelChange.doAction(shopLevel);}
			get {return shopLevel;}
	}
	[System.NonSerialized] public DCAction<int> OnShopLevelChange;
	public ObscuredInt shopExp;			public int ShopExp {
			set {
				// At level 499 or above, new experience is dropped entirely.
				if (ShopLevel >= 499)
					return;
				shopExp = value;
				// Spends experience level by level: with a requirement of 100 at each level,
				// setting 250 raises two levels and leaves 50. Each step goes through ShopLevel,
				// so every level gained gets its own toast and event.
				while(true) {
					// The curve is read at the current level and rounded up, so 99.2 means 100 are
					// needed.
					ObscuredInt nextLevelExp = Mathf.CeilToInt(DataClass.Instance.appData.reqExpAtShopLevel.Evaluate(shopLevel));
					if (shopExp >= nextLevelExp) {
						shopExp -= nextLevelExp;
						ShopLevel ++;
						// Reaching the cap pins the level at 499 and discards leftover experience.
						if (ShopLevel >= 499) {
							ShopLevel = 499;
							shopExp = 0;
						}
					} else
						break;
				}
				
				// Listeners get the leftover experience toward the next level, not the total
				// invested.
				OnShopExpChange.doAction(shopExp);}
			get {return shopExp;}
	}
	[System.NonSerialized] public DCAction<int> OnShopExpChange;
	
	public ObscuredInt mercLevel;			public int MercLevel {
			// Same flow as ShopLevel; type 2 selects the mercenary toast.
			set {
				if (mercLevel != value)
					ToasterMgsTownLvUp(2, value);
				mercLevel = value;
				if (mercLevel >= 10 && !DCAchievementManager.Instance.GetAchieveEntityByName("mercenaryLv10").isComplete)
					DCAchievementManager.Instance.GetAchieveEntityByName("mercenaryLv10").Increase();
				if (mercLevel >= 50 && !DCAchievementManager.Instance.GetAchieveEntityByName("mercenaryLv50").isComplete)
					DCAchievementManager.Instance.GetAchieveEntityByName("mercenaryLv50").Increase();
				if (mercLevel >= 100 && !DCAchievementManager.Instance.GetAchieveEntityByName("mercenaryLv100").isComplete)
					DCAchievementManager.Instance.GetAchieveEntityByName("mercenaryLv100").Increase();
				if (mercLevel >= 500 && !DCAchievementManager.Instance.GetAchieveEntityByName("mercenaryLv500").isComplete)
					DCAchievementManager.Instance.GetAchieveEntityByName("mercenaryLv500").Increase();
				OnMercLevelChange.doAction(mercLevel);}
			get {return mercLevel;}
	}
	[System.NonSerialized] public DCAction<int> OnMercLevelChange;
	public ObscuredInt mercExp;			public int MercExp {
			set {
				// Same capping and spending loop as ShopExp, using the mercenary curve.
				if (MercLevel >= 499)
					return;
				mercExp = value;
				while(true) {
					ObscuredInt nextLevelExp = Mathf.CeilToInt(DataClass.Instance.appData.reqExpAtMercLevel.Evaluate(mercLevel));
					if (mercExp >= nextLevelExp) {
						mercExp -= nextLevelExp;
						MercLevel ++;
						if (MercLevel >= 499) {
							MercLevel = 499;
							mercExp = 0;
						}
					} else
						break;
				}
				
				OnMercExpChange.doAction(mercExp);}
			get {return mercExp;}
	}
	[System.NonSerialized] public DCAction<int> OnMercExpChange;

	public ObscuredInt templeLevel;			public int TempleLevel {
			// Same flow as ShopLevel; type 0 selects the temple toast.
			set {
				if (templeLevel != value)
					ToasterMgsTownLvUp(0, value);
				templeLevel = value;
				if (templeLevel >= 10 && !DCAchievementManager.Instance.GetAchieveEntityByName("templeLv10").isComplete)
					DCAchievementManager.Instance.GetAchieveEntityByName("templeLv10").Increase();
				if (templeLevel >= 50 && !DCAchievementManager.Instance.GetAchieveEntityByName("templeLv50").isComplete)
					DCAchievementManager.Instance.GetAchieveEntityByName("templeLv50").Increase();
				if (templeLevel >= 100 && !DCAchievementManager.Instance.GetAchieveEntityByName("templeLv100").isComplete)
					DCAchievementManager.Instance.GetAchieveEntityByName("templeLv100").Increase();
				if (templeLevel >= 500 && !DCAchievementManager.Instance.GetAchieveEntityByName("templeLv500").isComplete)
					DCAchievementManager.Instance.GetAchieveEntityByName("templeLv500").Increase();
				OnTempleLevelChange.doAction(templeLevel);}
			get {return templeLevel;}
	}
	[System.NonSerialized] public DCAction<int> OnTempleLevelChange;
	public ObscuredInt templeExp;			public int TempleExp {
			// Same capping and spending loop as ShopExp, using the temple curve.
			set {
				if (TempleLevel >= 499)
					return;

				templeExp = value;
				while(true) {
					ObscuredInt nextLevelExp = Mathf.CeilToInt(DataClass.Instance.appData.reqExpAtTempleLevel.Evaluate(TempleLevel));
					if (templeExp >= nextLevelExp) {
						templeExp -= nextLevelExp;
						TempleLevel ++;
						if (TempleLevel >= 499) {
							TempleLevel = 499;
							templeExp = 0;
						}
					} else
						break;
				}
				
				OnTempleExpChange.doAction(templeExp);}
			get {return templeExp;}
	}
	[System.NonSerialized] public DCAction<int> OnTempleExpChange;
	
	public List<ItemData> shopInventory;
	public List<CharData> mercCharData;
	public ObscuredDouble lastShopUpdateTime;
	public ObscuredDouble nextShopUpdateTime;
	public ObscuredDouble lastMercUpdateTime;
	public ObscuredDouble nextMercUpdateTime;
	
	public void RechargeShop() {
		if (shopInventory == null)
			shopInventory = new List<ItemData>();
		// Old stock is discarded, not topped up.
		shopInventory.Clear();
		
		// Twenty items, each a box with a 20% chance and a regular shop item otherwise, created at
		// the current shop level.
		for (int i = 0; i < 20; i ++) {
			ItemOriginalData ori;
			if (UnityEngine.Random.Range(0, 100) < 20){ //상점에서 상자 나올
				ori = ItemDropRandom.GetBoxItem();
			}
			else {
				ori = ItemDropRandom.GetShopItem();
			}
			shopInventory.Add(new ItemData(ori, shopLevel, ItemData.GetItemGrade(0)));
		}
		ShopTimer.Instance.StartTimer(60);
	}
	
	public void RechargeMerc() {
		if (mercCharData == null)
			mercCharData = new List<CharData>();
		mercCharData.Clear();
		
		for (int i = 0; i < 6; i ++) {
			CharOriginalData ori = CharOriginalData.list[UnityEngine.Random.Range(0, CharOriginalData.list.Count)];
			// Integer Random.Range excludes its upper bound, so levels span MercLevel-5 to
			// MercLevel+1, clamped to 0..499; at MercLevel 3 that gives 0 to 4.
			mercCharData.Add(new CharData(ori, Mathf.Clamp(UnityEngine.Random.Range(MercLevel-5, MercLevel+2), 0, 499)));
		}
		MercTimer.Instance.StartTimer(60);
	}
	
	public DCCost GetCurrentShopInvestCost() {
		// Costs three times the experience the next level needs, rounded up; a requirement of 100
		// costs 300 gold.
		return new DCCost(DCCostType.gold, Mathf.CeilToInt(DataClass.Instance.appData.reqExpAtShopLevel.Evaluate(ShopLevel) * 3));
	}
	
	public DCCost GetCurrentMercInvestCost() {
		return new DCCost(DCCostType.gold, Mathf.CeilToInt(DataClass.Instance.appData.reqExpAtMercLevel.Evaluate(MercLevel) * 3));
	}
	
	public DCCost GetCurrentTempleInvestCost() {
		return new DCCost(DCCostType.gold, Mathf.CeilToInt(DataClass.Instance.appData.reqExpAtTempleLevel.Evaluate(TempleLevel) * 3));
	}
	
	public void InvestShop(DCCost investCost, float multiplier = 1) {
		// Gold gives 1 exp per 50, rounded up; dia gives 80 exp each. Example: 300 gold at
		// multiplier 1 gives 6 exp. Other cost types give nothing.
		if (investCost.type == DCCostType.gold)
			ShopExp += Mathf.CeilToInt((float)(investCost.amount * multiplier) / 50);
		else if (investCost.type == DCCostType.dia)
			ShopExp += Mathf.CeilToInt((float)(investCost.amount * multiplier) * 80);
	}
	
	public void InvestMerc(DCCost investCost, float multiplier = 1) {
		// Uses the InvestShop conversion for the mercenary guild.
		if (investCost.type == DCCostType.gold)
			MercExp += Mathf.CeilToInt((float)(investCost.amount * multiplier) / 50);
		else if (investCost.type == DCCostType.dia)
			MercExp += Mathf.CeilToInt((float)(investCost.amount * multiplier) * 80);
	}
	
	public void InvestTemple (DCCost investCost, float multiplier = 1) {
		// Uses the InvestShop conversion for the temple.
		if (investCost.type == DCCostType.gold)
			TempleExp += Mathf.CeilToInt((float)(investCost.amount * multiplier) / 50);
		else if (investCost.type == DCCostType.dia)
			TempleExp += Mathf.CeilToInt((float)(investCost.amount * multiplier) * 80);
	}
	
	void ToasterMgsTownLvUp (int type, int level) {
		// Returns silently when no toaster exists in the scene or the prefab fails to instance;
		// the setters pass type 0 for the temple, 1 for the shop and 2 for the mercenary guild.
		ToasterMessage toaster = GameObject.FindObjectOfType<ToasterMessage>();
		if (toaster == null)
			return;
		GameObject msgObj = GameObjectProvider.Instance.InstancePrefab("townLevelUp", null, toaster.storeAnchor.gameObject );
		if (msgObj == null)
			return;
		MsgTownLvUp msgCtrl = msgObj.GetComponent<MsgTownLvUp>();
		msgCtrl.Init(type, level);
		// The message is built under the toaster's store anchor and handed to the toaster to show.
		toaster.SetObject(msgObj.transform);
	}
}
