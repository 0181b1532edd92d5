using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a price: the amount and the icon of its currency; free shows the "free" text and no icon.
/// </summary>
public class DCCostControl : MonoBehaviour {

	public Text amountText;
	public GameObject goldObj;
	public GameObject diaObj;

	DCCost cost;

	public DCCost Cost {
		get {
			return cost;
		}
		set {
			cost = value;
			DCCostType type = cost == null ? DCCostType.notAvailable : cost.type;

			goldObj.SetActive(type == DCCostType.gold);
			diaObj.SetActive(type == DCCostType.dia);

			if (type == DCCostType.free)
				amountText.text = Localization.Get("free");
			else if (type == DCCostType.notAvailable)
				amountText.text = "-";
			else {
				int amount = cost.amount;
				amountText.text = amount > 9999 ? DCUtility.intToSimple(amount, true) : amount.ToString("N0");
			}
		}
	}
}
