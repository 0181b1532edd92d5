/*
 * Item originals read from the "items" data file, kept in a dictionary by id and in a list sorted
 * by id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

[Serializable]
public class ItemOriginalData {
	public static Dictionary<string, ItemOriginalData> dict;
	public static List<ItemOriginalData> list;

	public string id;
	public ItemCategory category;
	public ObscuredBool isBossItem;		// 보스 보상 전용
	public DCCost standardCost;
	public SNameVal[] sNameVal;			// 등급별 스프라이트 이름과 값 (포션: 회복량, 무기: 공격력, 방어구: 방어력)

	[Serializable]
	public class SNameVal {
		public string sName;
		public ObscuredInt val;

		/// <summary>
		/// Loads on each call; the result is null when no sprite has that name.
		/// </summary>
		public Sprite GetSprite() {
			return Resources.Load<Sprite>(sName);
		}
	}

	public static void MakeList() {
		// Must run after dict is filled; the list follows the id order.
		list = (from kp in dict orderby kp.Key select kp.Value).ToList();
	}
}
