using System;
using UnityEngine;

/// <summary>
/// Mercenary stock period: the heroes are due for a refill once the saved next time has passed.
/// </summary>
public class MercTimer : MonoBehaviour {

	public static MercTimer Instance;

	void Awake() {
		Instance = this;
	}

	public void StartTimer(int period) {
		DateTime now = DateTime.Now;
		DataClass.Instance.userData.townData.lastMercUpdateTime = now.ToOADate();
		DataClass.Instance.userData.townData.nextMercUpdateTime = now.AddMinutes(period).ToOADate();
	}
}
