/*
 * Pops a short-lived panel after an investment: the boxed int argument picks temple (0), shop (1)
 * or mercenary (2). It shows the current experience against the requirement from the matching
 * AppData curve, and a gauge scaled to that ratio. It then removes itself after destoryTime
 * seconds.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class DialogueInvestResult : DCAnimateClose {
	public Text titleText;
	public Text descText;
	public Transform gaugeObj;
	public float destoryTime = 2.0f;

	public override void Startup (object arg) {
		int showType = (int)arg;

		AppData ad = DataClass.Instance.appData;
		TownData td = DataClass.Instance.userData.townData;

		switch (showType) {
		case 0:
			titleText.text = string.Format(Localization.Get("investTo"), Localization.Get("temple"));
			// The level shown is the stored level plus one.
			descText.text = string.Format("{0:N0}/{1:N0} (Lv {2})", td.TempleExp, ad.reqExpAtTempleLevel.Evaluate(td.TempleLevel), td.TempleLevel+1);
			// The gauge's x scale is experience divided by the requirement, so half the needed
			// experience gives 0.5.
			gaugeObj.localScale = new Vector3(td.TempleExp/ad.reqExpAtTempleLevel.Evaluate(td.TempleLevel), 1, 1);
			break;
		case 1:
			titleText.text = string.Format(Localization.Get("investTo"), Localization.Get("shop"));
			descText.text = string.Format("{0:N0}/{1:N0} (Lv {2})", td.shopExp, ad.reqExpAtShopLevel.Evaluate(td.ShopLevel), td.ShopLevel+1);	
			gaugeObj.localScale = new Vector3((int)td.shopExp/ad.reqExpAtShopLevel.Evaluate(td.ShopLevel), 1, 1);	
			break;
		case 2:
			titleText.text = string.Format(Localization.Get("investTo"), Localization.Get("merc"));
			descText.text = string.Format("{0:N0}/{1:N0} (Lv {2})", td.MercExp, ad.reqExpAtMercLevel.Evaluate(td.MercLevel), td.MercLevel+1);	
			gaugeObj.localScale = new Vector3(td.MercExp/ad.reqExpAtMercLevel.Evaluate(td.MercLevel), 1, 1);	
			break;
		}
		
		// Stopping earlier coroutines means a repeated Startup restarts the removal timer instead
		// of running two.
		StopAllCoroutines();
		StartCoroutine(DestroyDlg());
		
		base.Startup();
	}
	
	IEnumerator DestroyDlg() {
		yield return new WaitForSeconds(destoryTime);
		
		GameObjectProvider.Instance.KillObject(gameObject);
	}
}
