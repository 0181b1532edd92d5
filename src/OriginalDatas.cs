/*
 * Keeps the static template tables for characters and towers, loaded from game data. Each type has
 * a dict keyed by id and a MakeList that builds its lists from that dict sorted by key. MakeList
 * reads dict, so dict must be filled before MakeList runs. A rebuild replaces the lists with new
 * ones rather than editing the old ones, so a copy taken earlier goes stale after the dict
 * changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

// ------------------------------------------------------------------------
// char
// ------------------------------------------------------------------------

[Serializable]
public class CharOriginalData {
	public static Dictionary<string, CharOriginalData> dict;
	public static List<CharOriginalData> list;
	/// <summary>
	/// Only the templates flagged isPlayable, in the same key order as list.
	/// </summary>
	public static List<CharOriginalData> playerableList;

	public ObscuredBool isPlayable;

	public string id;
	public string fullName;

	public CharStat stat;
	public RangeCurve statUpHp, statUpAtk, statUpDef, statUpCon;

	public Sprite fullBodySprite;
	public Sprite faceIconSprite;

	/// <summary>
	/// Checked through unlock logic elsewhere; only the template stores it.
	/// </summary>
	public UnlockCondition unlockCond;

	/// <summary>
	/// Keys "b" and "a", with only "b" playable, give list [a, b] and playerableList [b]. Both
	/// lists come from separate sorted queries over the same dict, so they share one order.
	/// </summary>
	public static void MakeList() {
		// sort by key
		list = (from kp in CharOriginalData.dict orderby kp.Key select kp.Value).ToList<CharOriginalData>();

		var result = from pair in (from kp in CharOriginalData.dict orderby kp.Key select kp)
									where pair.Value.isPlayable == true
									select pair.Value;

		playerableList = result.ToList<CharOriginalData>();
	}
}
// ------------------------------------------------------------------------
// tower
// ------------------------------------------------------------------------
[Serializable]
public class TowerOriginalData {
	public static Dictionary<string, TowerOriginalData> dict;
	public static List<TowerOriginalData> list;

	public string id;
	public string fullName;
	/// <summary>
	/// Stored obscured, unlike the plain string fields, so it stays encoded in memory.
	/// </summary>
	public ObscuredInt maxFloor;
	public string[] mobList;
	public string[] bossMobList;

	public RangeCurve mobLevelCurve;
	public RangeCurve itemLevelCurve;
	public RangeCurve monNumCurve;

	public UnlockCondition unlockCond;
	public Sprite towerSprite;

	public string floorBGObjName;
	public string fieldBGName;
	public string portalObjName;

	/// <summary>
	/// Same key-sorted rebuild as the character list, with no playable filter.
	/// </summary>
	public static void MakeList() {
		// sort by key
		list = (from kp in TowerOriginalData.dict orderby kp.Key select kp.Value).ToList<TowerOriginalData>();
	}
}
