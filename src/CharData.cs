using System;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

[Serializable]
public class CharData {
	public string id;
	public CharStat stat;				// 원본 스텟 + 레벨업 성장
	public CharStatExtend finalStat;	// 장비, 축복, 파티 보정까지 적용된 스텟
	public int formationPos;
	public ItemData atkItem;
	public ItemData defItem;

	public ObscuredInt currentHp;
	[NonSerialized] public DCAction<int> OnCurrentHpChange;
	public ObscuredInt exp;
	[NonSerialized] public DCAction<int> OnExpChange;
	public ObscuredInt level;
	[NonSerialized] public DCAction<int> OnLevelChange;

	public CharData() {;}

	/// <summary>
	/// A hero made at level N has grown N times at random, without the level-up screen.
	/// </summary>
	public CharData(CharOriginalData original, int level) {
		id = original.id;
		stat = new CharStat();
		CopyStat(original.stat, stat);
		for (int i = 0; i < level; i++) {
			this.level++;
			RandomLevelUp();
		}
		UpdateFinalStat();
		currentHp = finalStat.hp;
	}

	#region properties
	/// <summary>
	/// Held to 0..finalStat.hp; 0 is death.
	/// </summary>
	public int CurrentHp {
		get {
			return currentHp;
		}
		set {
			if (finalStat == null)
				UpdateFinalStat();
			currentHp = Mathf.Clamp(value, 0, finalStat.hp);
			OnCurrentHpChange.doAction(currentHp);
		}
	}

	/// <summary>
	/// Reaching the curve's requirement for the level levels up and keeps the rest, several levels
	/// at once if it is enough.
	/// </summary>
	public int Exp {
		get {
			return exp;
		}
		set {
			exp = value;
			AnimationCurve req = DataClass.Instance.appData.reqExpAtLevel;
			int need = Mathf.CeilToInt(req.Evaluate(level));
			while (need > 0 && exp >= need) {
				exp -= need;
				LevelUp();
				need = Mathf.CeilToInt(req.Evaluate(level));
			}
			OnExpChange.doAction(exp);
		}
	}

	public int Level {
		get {
			return level;
		}
		set {
			level = value;
			OnLevelChange.doAction(level);
		}
	}
	#endregion

	public CharOriginalData GetOriginal() {
		return CharOriginalData.dict[id];
	}

	// The stats grow first (GameControl: allies at random, the leader through the levelUp
	// screen); OnLevelChange fires after, so listeners can show the gain.
	void LevelUp() {
		level++;
		GameControl.Instance.CharLevelUp(this);
		OnLevelChange.doAction(level);
	}

	public void RandomLevelUp() {
		CharOriginalData ori = GetOriginal();
		int hpUp = Grow(ori.statUpHp);
		stat.hp += hpUp;
		stat.atk += Grow(ori.statUpAtk);
		stat.def += Grow(ori.statUpDef);
		stat.con += Grow(ori.statUpCon);
		UpdateFinalStat();
		// 살아있으면 늘어난 체력만큼 회복
		if (currentHp > 0)
			CurrentHp = currentHp + hpUp;
	}

	int Grow(RangeCurve curve) {
		return curve == null ? 0 : Mathf.RoundToInt(curve.RangeEvaluate(level));
	}

	/// <summary>
	/// stat + equipped items + the normal blessing; DEF -10% for each party member beyond the first
	/// (as StatEffect.PopPartyBonus shows). conlv is con / 5.
	/// </summary>
	public void UpdateFinalStat() {
		if (finalStat == null)
			finalStat = new CharStatExtend();
		CopyStat(stat, finalStat);
		finalStat.criRatio = finalStat.criDamage = finalStat.avoidRatio = finalStat.goldRatio = 0f;
		AddItem(atkItem);
		AddItem(defItem);

		UserData ud = DataClass.Instance == null ? null : DataClass.Instance.userData;
		if (ud != null && ud.charData != null && ud.charData.Contains(this)) {
			BlessingData bless = ud.blessingNormal;
			if (bless != null) {
				switch (bless.type) {
				case BlessingType.ATK:
					finalStat.atk += bless.val;
					break;
				case BlessingType.DEF:
					finalStat.def += bless.val;
					break;
				case BlessingType.CON:
					finalStat.con += bless.val;
					break;
				}
			}
			float partyRate = Mathf.Max(0f, 1f - 0.1f * (ud.charData.Count - 1));
			finalStat.def = Mathf.FloorToInt(finalStat.def * partyRate);
		}

		stat.conlv = stat.con / 5;
		finalStat.conlv = finalStat.con / 5;
		if (currentHp > finalStat.hp)
			currentHp = finalStat.hp;
	}

	void AddItem(ItemData item) {
		if (item == null)
			return;
		finalStat.hp += item.hp;
		finalStat.atk += item.atk;
		finalStat.def += item.def;
		finalStat.con += item.con;
		finalStat.criRatio += item.criRatio;
		finalStat.criDamage += item.criDamage;
		finalStat.avoidRatio += item.avoidRatio;
		finalStat.goldRatio += item.goldRatio;
	}

	public DCCost GetQuickResurrectCost() {
		return new DCCost(DCCostType.dia, 1 + level / 10);
	}

	public static void CopyStat(CharStat from, CharStat to) {
		to.atk = from.atk;
		to.def = from.def;
		to.con = from.con;
		to.conlv = from.con / 5;
		to.spd = from.spd;
		to.loyalty = from.loyalty;
		to.hp = from.hp;
		to.spc = from.spc;
		to.skill = from.skill;
	}
}
