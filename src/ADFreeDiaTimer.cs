using System;
using UnityEngine;

/// <summary>
/// Free dia period: the ad reward is due once the saved next time has passed.
/// </summary>
public class ADFreeDiaTimer : MonoBehaviour {

	public static ADFreeDiaTimer Instance;

	public int minutes = 60;

	void Awake() {
		Instance = this;
	}

	/// <summary>
	/// Read from the saved times, so a new period started by StartTimer counts at once.
	/// </summary>
	public TimerState state {
		get {
			return DCUtility.GetTimerState(DataClass.Instance.userData.nextADFreeDiaTime);
		}
	}

	public void StartTimer() {
		StartTimer(minutes);
	}

	void StartTimer(int period) {
		DateTime now = DateTime.Now;
		DataClass.Instance.userData.lastADFreeDiaTime = now.ToOADate();
		DataClass.Instance.userData.nextADFreeDiaTime = now.AddMinutes(period).ToOADate();
	}
}
