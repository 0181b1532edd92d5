/*
 * Extends CharStat with four ObscuredFloat values kept for each party member.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;   //안티치트용

//파티원 스텟.
[System.Serializable]
public class CharStatExtend : CharStat {
	public ObscuredFloat	criRatio;
	public ObscuredFloat	criDamage;
	public ObscuredFloat	avoidRatio;
	public ObscuredFloat	goldRatio;
}
