using System;
using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;

[Serializable]
public class JobData {
	public static Dictionary<string, JobData> dict;
	public static List<JobData> list;

	public string id;
	public string fullName;
	public DCCost salary;					// 급여 (SalaryTimer 만료마다)
	public ObscuredInt jobChallangeLevel;	// 면접관 레벨
	public UnlockCondition unlockCond;

	public static void MakeList() {
		list = (from kp in dict orderby kp.Key select kp.Value).ToList();
	}
}
