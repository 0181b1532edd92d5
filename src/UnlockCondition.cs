using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Something is unlocked when every condition holds, or early by paying unlockCost. An empty list
/// is always unlocked.
/// </summary>
[Serializable]
public class UnlockCondition {
	public List<Cond> unlockCond = new List<Cond>();
	public DCCost unlockCost = new DCCost(DCCostType.free, 0);

	/// <summary>
	/// type "towerClear": tower id cleared num times.
	/// </summary>
	[Serializable]
	public class Cond {
		public string type;
		public string id;
		public ObscuredInt num;
	}

	public bool IsUnlockAvailable() {
		if (unlockCond == null)
			return true;
		UserData ud = DataClass.Instance.userData;
		foreach (Cond cond in unlockCond) {
			if (Progress(ud, cond) < cond.num)
				return false;
		}
		return true;
	}

	static int Progress(UserData ud, Cond cond) {
		switch (cond.type) {
		case "towerClear":
			return ud.GetTowerClearNum(cond.id);
		}
		return 0;
	}

	public string GetUnlockCondString() {
		if (unlockCond == null || unlockCond.Count == 0)
			return Localization.Get("condNone");
		List<string> lines = new List<string>();
		foreach (Cond cond in unlockCond) {
			switch (cond.type) {
			case "towerClear":
				string tower = TowerOriginalData.dict.ContainsKey(cond.id) ? TowerOriginalData.dict[cond.id].fullName : cond.id;
				lines.Add(string.Format(Localization.Get("condTowerClear"), Localization.Get(tower), cond.num));
				break;
			}
		}
		return string.Join("\n", lines.ToArray());
	}
}
