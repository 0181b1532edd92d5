using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
public class MobOriginalData {
	public static Dictionary<string, MobOriginalData> dict;
	public static List<MobOriginalData> list;
	public static List<MobOriginalData> interviewerList;		// 면접관들

	public string id;
	public string fullName;
	public MobGradeType gradeType;
	public CharStat stat;
	public string convID;		// 대사 키 앞부분 (convID+"-a"+1..5), 없으면 공통 대사

	public Sprite mobSprite;

	/// <summary>
	/// Must run after dict is filled; both lists follow the id order.
	/// </summary>
	public static void MakeList() {
		list = (from kp in dict orderby kp.Key select kp.Value).ToList();
		interviewerList = list.Where(m => m.gradeType == MobGradeType.Interviewer).ToList();
	}
}
