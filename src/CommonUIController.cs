/*
 * Small UI components. Three mirror the user's dia, food and gold counts by subscribing to
 * UserData change events while enabled. One toggles language-specific objects. A static helper
 * pops a not-enough-currency dialog that offers the shop, and a button opens the save/load screen.
 */
using UnityEngine;
using UnityEngine.UI;

#region DiaUpdate
public class DiaUpdate : MonoBehaviour
{
	public DCNumberCounting diaText;

	void OnEnable()
	{
		// There is nothing to subscribe to before the data singleton exists, so the counter stays
		// untouched.
		if(DataClass.Instance == null)
			return;

		UserData user = DataClass.Instance.userData;
		user.OnDiaNumChange.OnAction += UpdateDia;
		UpdateDia(user.DiaNum);
	}

	void OnDisable()
	{
		if(DataClass.Instance == null)
			return;

		UserData user = DataClass.Instance.userData;
		user.OnDiaNumChange.OnAction -= UpdateDia;
	}

	private void UpdateDia(int num)
	{
		diaText.Val = num;
	}
}
#endregion
#region FoodSlot
public class FoodSlot : MonoBehaviour
{
	public DCGaugeLerpScaleAnim foodGauge;
	public DCNumberCounting foodText;
	public UnityEngine.UI.Text consumeFoodNum;

	void OnEnable()
	{
		if(DataClass.Instance == null)
			return;

		UserData user = DataClass.Instance.userData;
		user.OnFoodNumChange.OnAction += UpdateFood;
		UpdateFood(user.FoodNum);
	}

	void OnDisable()
	{
		if(DataClass.Instance == null)
			return;

		UserData user = DataClass.Instance.userData;
		user.OnFoodNumChange.OnAction -= UpdateFood;
	}

	private void UpdateFood(int num)
	{
		UserData user = DataClass.Instance.userData;

		// Gauge fill is the food count over a cap of 300, e.g. 150 food gives 0.5. The consumption
		// label shows the party size, e.g. three characters give "(-3)".
		foodGauge.Val = num / 300f;
		foodText.Val = num;
		consumeFoodNum.text = string.Format("(-{0})",user.charData.Count);
	}
}
#endregion

#region GoldUpdate
public class GoldUpdate : MonoBehaviour
{
	public DCNumberCounting goldText;

	void OnEnable()
	{
		if(DataClass.Instance == null)
			return;

		UserData user = DataClass.Instance.userData;
		user.OnGoldNumChange.OnAction += UpdateGold;
		UpdateGold(user.GoldNum);
	}

	void OnDisable()
	{
		if(DataClass.Instance == null)
			return;

		UserData user = DataClass.Instance.userData;
		user.OnGoldNumChange.OnAction -= UpdateGold;
	}

	private void UpdateGold(int num)
	{
		goldText.Val = num;
	}
}
#endregion

#region LocalEnable
public class LocalEnable : MonoBehaviour
{
	public GameObject englishObj;
	public GameObject koreanObj;

	void OnEnable()
	{
		UpdateEnabler();
	}

	/// <summary>
	/// Re-evaluated on OnLocalize messages as well as on enable, so the toggle follows a language
	/// change without re-enabling.
	/// </summary>
	void OnLocalize()
	{
		UpdateEnabler();
	}

	void UpdateEnabler()
	{
		// Both objects are optional, and with any other language both are hidden.
		if(koreanObj != null)
			koreanObj.SetActive(Localization.language == "korean");

		if(englishObj != null)
			englishObj.SetActive(Localization.language == "english");
	}
}
#endregion
#region Simple Command
public static class NotEnoughCredit
{
	public static void PopNotEnoughDig(DCCost cost)
	{
		// Does nothing without GameObjectProvider. Gold costs use the gold texts and every other
		// cost type uses the dia texts. In both, option 0 ("buy") opens the credit screen, and any
		// other choice only closes the dialog.
		if(GameObjectProvider.Instance == null)
			return;

	    Dialogue dlg = GameObjectProvider.Instance.InstancePrefab("dlg",null,"UIAnchor").GetComponent<Dialogue>();

		if(cost.type == DCCostType.gold)
		{
			dlg.Init(Localization.Get("notEnoughGold"),null,Localization.Get("notEnoughGoldDesc"),Localization.Get("buy"),Localization.Get("ok"),(int num) =>
			{
				if(num == 0)
				{
					GameObjectProvider.Instance.StartupObject("credit");
				}
			},null,null);
		}
		else
		{
			dlg.Init(Localization.Get("notEnoughDia"),null,Localization.Get("notEnoughDiaDesc"),Localization.Get("buy"),Localization.Get("ok"),(int num) =>
			{
				if(num == 0)
				{
					GameObjectProvider.Instance.StartupObject("credit");
				}
			},null,null);
		}
	}
}
#endregion
#region Shortcut
public class SaveLoadShortcut : MonoBehaviour
{
	public void ButtonActSaveLoad()
	{
		GameObjectProvider.Instance.StartupObject("saveLoad");
	}
}
#endregion
