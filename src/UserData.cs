/*
 * Holds the player's saved progress: gold, diamonds, food and hunger, rebirth stat bonuses,
 * blessings, towers, characters, inventory, unlocks, flags and reward timers. The GoldNum, DiaNum,
 * FoodNum and HungerDay properties store a value and then fire NonSerialized events, so listeners
 * are not saved with the data. Most lookups create a missing collection on first use instead of
 * failing. Tower data is created on demand from TowerOriginalData for the tower in playerPos.
 * Paying goes through IsExistCost or ConsumeCost and rewards go through AddCost; both use the
 * properties, so UI listeners see every change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

[Serializable]
public class UserData {
	public Dictionary<string, ObscuredInt> flag;

	public ObscuredInt goldNum;
	[NonSerialized] public DCAction<int> OnGoldNumChange;
	[NonSerialized] public DCAction<int> OnDeltaGoldNum;
	public ObscuredInt diaNum;
	[NonSerialized] public DCAction<int> OnDiaNumChange;

	public ObscuredInt foodNum;
	[NonSerialized] public DCAction<int> OnFoodNumChange;

	public ObscuredInt hungerDay;
	[NonSerialized] public DCAction<int> OnHungerDayChange;

	public ObscuredString currentJob;

	public ObscuredInt rebirthAtkBonus;
	public ObscuredInt rebirthDefBonus;
	public ObscuredInt rebirthConBonus;
	public BlessingData blessingNormal;
	public BlessingData blessingSpecial;
	[NonSerialized] public DCAction OnBlessingChange;

	public List<TowerData> towerData;

	public TownData townData;

	public List<CharData> charData;

	public List<ItemData> inventory;

	public List<string> unlockObjID;

	public GameRecord gameRecord;

	public ObscuredString playerPos;

	public ObscuredDouble lastSalaryTime;
	public ObscuredDouble nexSalaryTime;

	public ObscuredDouble lastADFreeDiaTime;
	public ObscuredDouble nextADFreeDiaTime;

	#region properties

	/// <summary>
	/// Write through this property, not the field, so the events fire.
	/// </summary>
	public int GoldNum {
		get {
			return goldNum;
		}
		set {
			// The delta is taken before storing, so going from 100 to 70 sends -30 to
			// OnDeltaGoldNum and then 70 to OnGoldNumChange.
			OnDeltaGoldNum.doAction(value - goldNum);
			goldNum = value;
			OnGoldNumChange.doAction(goldNum);
		}
	}

	public int DiaNum {
		get {
			return diaNum;
		}
		set {
			diaNum = value;
			OnDiaNumChange.doAction(diaNum);
		}
	}


	/// <summary>
	/// Clamps food to 0..300 and ties hunger to it. Food 5 set to -10 becomes 0 and HungerDay goes
	/// from 2 to 3. Setting 400 stores 300 and resets HungerDay to 0. Setting exactly 0 leaves
	/// HungerDay as it was. HungerDay's event fires before OnFoodNumChange.
	/// </summary>
	public int FoodNum {
		get {
			return foodNum;
		}
		set {
			foodNum = value;
			if (foodNum > 300) {
				foodNum = 300;
			}
            if (foodNum < 0) {
                foodNum = 0;
                HungerDay += 1;
            }
            if (foodNum > 0 && HungerDay > 0) {
                HungerDay = 0;
            }
			OnFoodNumChange.doAction(foodNum);
		}
	}

	public int HungerDay {
		get {
			return hungerDay;
		}
		set {
			hungerDay = value;
			OnHungerDayChange.doAction(hungerDay);
		}
	}

	#endregion
	// ------------------------------------------------------------------------
	// flag
	// ------------------------------------------------------------------------
	public int GetFlag(string id) {
		if (flag == null) {
			flag = new Dictionary<string, ObscuredInt>();
		}

		// Keys are stored in their EncryptDecrypt form, so GetFlag and SetFlag must apply the same
		// transform to find each other's entries. An unset flag reads as -1.
		if (flag.ContainsKey(ObscuredString.EncryptDecrypt(id))) {
			return flag[ObscuredString.EncryptDecrypt(id)];
		}
		return -1;
	}

	/// <summary>
	/// Calling SetFlag with no number marks the flag as 1 and overwrites any earlier value.
	/// </summary>
	public void SetFlag(string id, int num=1) {
		if (flag == null) {
			flag = new Dictionary<string, ObscuredInt>();
		}
		flag[ObscuredString.EncryptDecrypt(id)] = num;
	}
	// ------------------------------------------------------------------------
	// inventory
	// ------------------------------------------------------------------------
	// item
	public ItemData GetItemDataById(string id) {
		if (inventory == null) {
			inventory = new List<ItemData>();
		}

		for (int i=0; i<inventory.Count; i++) {
			if (inventory[i].id == id) {
				return inventory[i];
			}
		}

		return null;
	}

	/// <summary>
	/// Counts inventory entries, while ItemTotalOverrapCount sums their overlapCount. Two matching
	/// entries with counts 3 and 5 give 2 here and 8 there.
	/// </summary>
	public int ItemCount(ItemCategory cType) {
		if (inventory == null) {
			inventory = new List<ItemData>();
		}

		int matchCount = 0;
		for (int i=0; i<inventory.Count; i++) {
			if (ItemData.WhichCategory(inventory[i]) == cType) {
				matchCount++;
			}
		}

		return matchCount;
	}

	public int ItemTotalOverrapCount(ItemCategory cType) {
		if (inventory == null) {
			inventory = new List<ItemData>();
		}

		int matchCount = 0;
		for (int i=0; i<inventory.Count; i++) {
			if (ItemData.WhichCategory(inventory[i]) == cType) {
				matchCount += inventory[i].overlapCount;
			}
		}

		return matchCount;
	}

	/// <summary>
	/// Index counts only items of the given category, in inventory order, so index 1 returns the
	/// second match. An index past the last match returns null.
	/// </summary>
	public ItemData ItemAt(ItemCategory cType, int index) {
		if (inventory == null) {
			inventory = new List<ItemData>();
		}

		int matchCount = 0;
		for (int i=0; i<inventory.Count; i++) {
			if (ItemData.WhichCategory(inventory[i]) == cType) {
				if (matchCount == index) {
					return inventory[i];
				}
				matchCount++;
			}
		}

		return null;
	}

	// ------------------------------------------------------------------------
	// chardata
	// ------------------------------------------------------------------------
	public List<CharData> GetFullParty() {
		// Final stats are refreshed before sorting, so callers get current values. LINQ OrderBy is
		// stable, so members with the same formationPos keep their charData order.
		for (int i=0; i<charData.Count; i++) {
			charData[i].UpdateFinalStat();
		}
		var result = from cData in charData
								orderby cData.formationPos
								select cData;

		return result.ToList<CharData>();
	}
	// ------------------------------------------------------------------------
	// tower
	// ------------------------------------------------------------------------
	public List<FloorTileData> GetFloorDataPlayerPos() {
		// Returns null when playerPos names no known tower. Otherwise the floor is rebuilt for
		// currentFloorNum whenever fewer than 45 tiles exist, so a list of 44 is also replaced.
		TowerData tData = GetTowerDataPlayerPos();
		if (tData == null) {
			return null;
		}

		if (tData.tileData == null || tData.tileData.Count < 45) {			// 새로시작해서 타일이 없음.
			tData.BuildNewFloor(tData.currentFloorNum);
		}

		return tData.tileData;
	}

	/// <summary>
	/// Creates and stores a TowerData from the template the first time a tower is visited, then
	/// looks it up again so the returned object is the stored one.
	/// </summary>
	public TowerData GetTowerDataPlayerPos() {
		TowerData tData = GetTowerData(playerPos);
		if (tData == null) {		// 새로시작해서 타워데이터가 없음.
			if (TowerOriginalData.dict.ContainsKey(playerPos) == false) {
				return null;
			}
			if (towerData == null) {
				towerData = new List<TowerData> ();
			}
			towerData.Add(new TowerData(TowerOriginalData.dict[playerPos]));
			tData = GetTowerData(playerPos);
		}
		return tData;
	}

	public TowerData GetTowerData(string id) {
		if (towerData == null || towerData.Count == 0) {
			return null;
		}

		for (int i=0; i<towerData.Count; i++) {
			if (towerData[i].id == id) {
				return towerData[i];
			}
		}
		return null;
	}

	// ------------------------------------------------------------------------
	// command
	// ------------------------------------------------------------------------
	public bool IsExistCost(DCCost cost) {
		// Any type not listed falls through to false. The checks match ConsumeCost, so a true
		// result means ConsumeCost succeeds on the same state.
		switch (cost.type) {
		case DCCostType.notAvailable:
			return false;
		case DCCostType.free:
			return true;
		case DCCostType.gold:
			if (GoldNum >= cost.amount) {
				return true;
			}
			break;
		case DCCostType.dia:
			if (DiaNum >= cost.amount) {
				return true;
			}
			break;
		}
		
		return false;
	}

	public bool ConsumeCost(DCCost cost) {
		switch (cost.type) {
		case DCCostType.notAvailable:
			return false;
		case DCCostType.free:
			return true;
		case DCCostType.gold:
			if (GoldNum >= cost.amount) {
				// Subtracting through the property fires the delta and change events for the
				// payment.
				GoldNum -= cost.amount;
				return true;
			}
			break;
		case DCCostType.dia:
			if (DiaNum >= cost.amount) {
				DiaNum -= cost.amount;
				return true;
			}
			break;
		}

		return false;
	}

	public void AddCost(DCCost cost) {
		// A null reward is ignored; free and notAvailable add nothing.
		if (cost == null) {
			return;
		}

		switch (cost.type) {
		case DCCostType.free:
		case DCCostType.notAvailable:
			break;
		case DCCostType.gold:
			GoldNum += cost.amount;
			break;
		case DCCostType.dia:
			DiaNum += cost.amount;
			break;
		}
	}

	// ------------------------------------------------------------------------
	// unlock
	// ------------------------------------------------------------------------
	public bool IsUnlockedObj(string id) {
		if (unlockObjID == null) {
			unlockObjID = new List<string>();
		}
		return unlockObjID.Contains(id);
	}

	// ------------------------------------------------------------------------
	// char
	// ------------------------------------------------------------------------
	public void SetMainCharacter(string id, int bonusType) {
		// bonus
		switch (bonusType) {
		case 1:
			rebirthAtkBonus += 3;
			break;
		case 2:
			rebirthDefBonus += 3;
			break;
		case 3:
			rebirthConBonus += 3;
			break;
		}

		// data
		if (charData == null) {
			charData = new List<CharData>();
		}

		if (charData.Count == 0) {
			charData.Add(new CharData(CharOriginalData.dict[id], 0));
		} else {
			charData[0] = new CharData(CharOriginalData.dict[id], 0);
		}

		// add bonus status
		charData[0].stat.atk += rebirthAtkBonus;
		charData[0].stat.def += rebirthDefBonus; 
		charData[0].stat.con += rebirthConBonus;

		// position set
		int leftPos = GetLeftPartyPos(true);
		if (leftPos != -1) {
			charData[0].formationPos = leftPos;
		}
	}

	/// <summary>
	/// Returns the lowest of positions 0 to 4 that no counted member holds, or -1 when all five are
	/// held.
	/// </summary>
	public int GetLeftPartyPos(bool except0pos=false) {
		int start = except0pos?1:0;
		for (int i=0; i<5; i++) {
			bool isOccupied = false;
			for (int j=start; j<charData.Count; j++) {
				if (charData[j].formationPos == i) {
					isOccupied = true;
				}
			}
			if (isOccupied == false) {
				return i;
			}
		}
		return -1;
	}

	public float GetHitRate(CharData data) {
		int frontCount = 0;
		for (int i=0; i<charData.Count; i++) {
			// Positions need not be contiguous: with members at 0, 2 and 4, the member at 4 has
			// frontCount 2 and party count 3. A member never counts itself.
			if (charData[i].formationPos < data.formationPos) {
				frontCount++;
			}
		}

		return GameControl.Instance.GetHitRatio(charData.Count, frontCount);
	}


	public bool IsEquipedItem(ItemData data) {
		// Only the first character's attack and defense slots are checked.
		if (ItemData.IsEqual(data, charData[0].atkItem)) {
			return true;
		}
		if (ItemData.IsEqual(data, charData[0].defItem)) {
			return true;
		}
		return false;
	}

	public int GetTowerClearNum(string id) {
		TowerData towerData = GetTowerData(id);
		// A tower never entered has no TowerData and reports 0 clears.
		if (towerData != null) {
			return towerData.towerRecord.towerClearNum;
		}
		return 0;
	}

	public int GetTowerTotalClearNum() {
		ObscuredInt totalClearCount = 0;
		if (towerData == null) {
			towerData = new List<TowerData> ();
		}
		// Sums clears across every tower in towerData; with no tower data the total is 0.
		for (int i=0; i<towerData.Count; i++) {
			totalClearCount += towerData [i].towerRecord.towerClearNum;
		}
		return totalClearCount;
	}

	public float GetTowerPlayTime() {
		float time = 0.0f;
		if (towerData == null) {
			towerData = new List<TowerData> ();
		}
		for (int i=0; i<towerData.Count; i++) {
			time += (float)towerData [i].towerRecord.towerPlayTime;
		}
		return time;
	}
}
