/*
 * A live mob built from its original at a level. The constructor copies the original stat, then
 * adds growth from appData curves, scaled by the grade's rate. It starts at full hp and fixes its
 * gold and exp rewards. CurrentHp keeps hp within 0..stat.hp and reports each change.
 */
using System;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

[Serializable]
public class MobData {
	// Growth and reward rate by grade: Punk, Cadre, Boss, DevilKing, Interviewer.
	static readonly float[] gradeRate = { 1f, 1.5f, 4f, 10f, 1f };

	public string id;
	public string fullName;
	public MobGradeType gradeType;
	public ObscuredInt levelNum;
	public CharStat stat;
	public ObscuredInt currentHp;
	public ObscuredInt rewardGold;
	public ObscuredInt rewardExp;
	/// <summary>
	/// NonSerialized, so neither Unity nor the Fields exporter writes it.
	/// </summary>
	[NonSerialized] public DCAction<int> OnCurrentHpChange;

	public MobData() {;}

	/// <summary>
	/// The original's stat grown by appData.mobStatUp* at the level; the rewards are drawn here once
	/// so every caller sees the same amount.
	/// </summary>
	public MobData(MobOriginalData original, int level) {
		AppData ad = DataClass.Instance.appData;
		// Indexed by the enum's order. For a Boss (rate 4) whose atk curve gives 2.6 at the level,
		// atk gains floor(10.4) = 10.
		float rate = gradeRate[(int)original.gradeType];

		id = original.id;
		fullName = original.fullName;
		gradeType = original.gradeType;
		levelNum = level;

		stat = new CharStat();
		CharData.CopyStat(original.stat, stat);
		stat.atk += Mathf.FloorToInt(ad.mobStatUpAtk.Evaluate(level) * rate);
		stat.def += Mathf.FloorToInt(ad.mobStatUpDef.Evaluate(level) * rate);
		stat.con += Mathf.FloorToInt(ad.mobStatUpCon.Evaluate(level) * rate);
		// Speed growth is the only one not scaled by grade.
		stat.spd += Mathf.FloorToInt(ad.mobStatUpSpd.Evaluate(level));
		stat.hp += Mathf.FloorToInt(ad.mobStatUpHp.Evaluate(level) * rate);
		// Integer division: con 12 gives conlv 2.
		stat.conlv = stat.con / 5;
		currentHp = stat.hp;

		// Never below 1: a draw of 0.3 at rate 1 rounds to 0 and becomes 1.
		rewardGold = Mathf.Max(1, Mathf.RoundToInt(ad.mobRewardGoldPerLevel.RangeEvaluate(level) * rate));
		rewardExp = Mathf.Max(1, Mathf.RoundToInt(ad.mobRewardExpPerLevel.RangeEvaluate(level) * rate));
	}

	public int CurrentHp {
		get {
			return currentHp;
		}
		set {
			// -5 becomes 0, and anything above stat.hp becomes stat.hp; listeners get the clamped
			// value.
			currentHp = Mathf.Clamp(value, 0, stat.hp);
			OnCurrentHpChange.doAction(currentHp);
		}
	}

	public MobOriginalData GetOriginal() {
		return MobOriginalData.dict[id];
	}

	public int GetRewardGold() {
		return rewardGold;
	}

	public int GetRewardExp() {
		return rewardExp;
	}
}
