using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shop stock period: the stock is due for a refill once the saved next time has passed.
/// </summary>
public class ShopTimer : MonoBehaviour {

	public static ShopTimer Instance;

	public int minutes = 60;
	public Text timeText;

	void Awake() {
		Instance = this;
	}

	/// <summary>
	/// Read from the saved times, so a new period started by StartTimer counts at once.
	/// </summary>
	public TimerState state {
		get {
			if (DataClass.Instance == null)
				return TimerState.running;
			return DCUtility.GetTimerState(DataClass.Instance.userData.townData.nextShopUpdateTime);
		}
	}

	public void StartTimer() {
		StartTimer(minutes);
	}

	public void StartTimer(int period) {
		if (DataClass.Instance == null)
			return;

		DateTime now = DateTime.Now;
		DataClass.Instance.userData.townData.lastShopUpdateTime = now.ToOADate();
		DataClass.Instance.userData.townData.nextShopUpdateTime = now.AddMinutes(period).ToOADate();
	}

	void Update() {
		if (timeText != null && DataClass.Instance != null)
			timeText.text = DCUtility.RemainTimeText(DataClass.Instance.userData.townData.nextShopUpdateTime);
	}
}
