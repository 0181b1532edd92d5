/*
 * Holds the state of one run through a tower: the countdown timer, the party and mob teams, the
 * mobs on the field, the targeted tile and floor, and the rewards waiting to be shown. Fields use
 * the anti-cheat obscured types, so their values are kept encoded in memory. Setting Timer clamps
 * the value and notifies OnTimerChange. The two multiplier methods combine party stats with the
 * special blessing read from the shared user data.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

[Serializable]
public class GameData {
	public ObscuredFloat timer;
	public DCAction<float> OnTimerChange;

	[HideInNormalInspector]
	public MobTeam mobTeam;
	[HideInNormalInspector]
	public PartyTeam partyTeam;

	public List<CharData> currentParty;
	public List<MobData> currentMobSwarm;		// 현재 나와있는 몹들

	public ObscuredInt mobSeqPoint;
	public ObscuredInt playerTargetedTileNum;
	public ObscuredInt playerTargetedFloorNum;
	public ObscuredFloat battleStartTime;

	public JobData currentTargetedJob;

	public CharData playerBackup;
	public ObscuredString playerLastPlayTower;

	// runtime flag
	public ObscuredBool retreatFlag;

	// Tower
	public List<TileSlot> selectedTileList;
	public int playerPosInSelectedTile;

	// Event
	public ObscuredString playerAcquireNewJob;
	public ItemData playerAcquireNewItem;
	public DCCost playerAcquireDefeatReward;
	public ObscuredInt lastFloorScore;

	#region properties
	public float Timer {
		get {
			return timer;
		}
		set {
			timer = value;
			// A negative value is clamped to zero before listeners are told, so setting -2.5
			// stores 0 and OnTimerChange receives 0.
			if (timer < 0f) {
				timer = 0f;
			}
			OnTimerChange.doAction(timer);
		}
	}

	/// <summary>
	/// Starts at 1 and adds each member's goldRatio as a percentage, so ratios 10 and 20 give 1.3;
	/// an empty party gives 1. The GoldCollect blessing then doubles the whole sum, so 1.3 becomes
	/// 2.6.
	/// </summary>
	public float GetPartyGoldBoostMultiplier() {
		ObscuredFloat multiplier = 1.0f;
		for (int i=0; i<currentParty.Count; i++) {
			multiplier += currentParty[i].finalStat.goldRatio / 100.0f;
		}
		UserData userData = DataClass.Instance.userData;
		if (userData.blessingSpecial != null) {
			if (userData.blessingSpecial.type == BlessingType.GoldCollect) {
				multiplier *= 2;
			}
		}
		return multiplier;
	}

	/// <summary>
	/// Depends only on the special blessing: 2 with the EXP blessing, otherwise 1.
	/// </summary>
	public float GetPartyExpBoostMultiplier() {
		ObscuredFloat multiplier = 1.0f;
		UserData userData = DataClass.Instance.userData;
		if (userData.blessingSpecial != null) {
			if (userData.blessingSpecial.type == BlessingType.EXP) {
				multiplier *= 2;
			}
		}
		return multiplier;
	}
	#endregion
}
