using System;
using UnityEngine;

/// <summary>
/// Job salary period: the salary is due once the saved next time has passed.
/// </summary>
public class SalaryTimer : MonoBehaviour {

	public static SalaryTimer Instance;

	public int minutes = 60;

	void Awake() {
		Instance = this;
	}

	/// <summary>
	/// Read from the saved times, so a new period started by StartTimer counts at once.
	/// </summary>
	public TimerState state {
		get {
			return DCUtility.GetTimerState(DataClass.Instance.userData.nexSalaryTime);
		}
	}

	public void StartTimer() {
		StartTimer(minutes);
	}

	void StartTimer(int period) {
		DateTime now = DateTime.Now;
		DataClass.Instance.userData.lastSalaryTime = now.ToOADate();
		DataClass.Instance.userData.nexSalaryTime = now.AddMinutes(period).ToOADate();
	}
}
