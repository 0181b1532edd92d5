/*
 * Job definitions read from the "jobs" data file into dict by id.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

[Serializable]
public class JobData {
	public static Dictionary<string, JobData> dict;

	public string id;
	public DCCost salary;					// 급여 (SalaryTimer 만료마다)
	public ObscuredInt jobChallangeLevel;	// 면접관 레벨
	public UnlockCondition unlockCond;
}
