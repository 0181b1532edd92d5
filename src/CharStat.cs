/*
 * Serializable bundle of one character's stats; integer stats use ObscuredInt, which keeps each
 * value encrypted in memory.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

[System.Serializable]
public class CharStat {

	public ObscuredInt atk;
	public ObscuredInt def;
	public ObscuredInt con;
	public ObscuredInt conlv;
	public ObscuredInt spd;
	public ObscuredInt loyalty;
	public ObscuredInt hp;//생명력 활력맞음
	public ItemType spc;
	public SkillType skill;

	public CharStat(){;}
}
