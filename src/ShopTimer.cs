using System;
using UnityEngine;

/// <summary>
/// Shop stock period: the stock is due for a refill once the saved next time has passed.
/// </summary>
public class ShopTimer : MonoBehaviour {

	public static ShopTimer Instance;

	void Awake() {
		Instance = this;
	}

	public void StartTimer(int period) {
		DateTime now = DateTime.Now;
		DataClass.Instance.userData.townData.lastShopUpdateTime = now.ToOADate();
		DataClass.Instance.userData.townData.nextShopUpdateTime = now.AddMinutes(period).ToOADate();
	}
}
