/*
 * Shows the current temple investment cost and keeps it updated on temple level changes. On a paid
 * investment it credits the temple with factor 2.0. It replaces any open investment result panel
 * with a new one and advances the "investTemple" achievement.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.UI;

public class TempleInvest : MonoBehaviour {
	public DCCostControl investCost;

	void OnEnable () {
		if (DataClass.Instance == null) 
			return;
		
		TownData td = DataClass.Instance.userData.townData;
		
		td.OnTempleLevelChange.OnAction += UpdateCost;
		
		// UpdateCost ignores its argument and reads the cost from TownData.
		UpdateCost(td.MercLevel);
	}
	void OnDisable() {
		if (DataClass.Instance == null) 
			return;
		
		TownData td = DataClass.Instance.userData.townData;
		td.OnTempleLevelChange.OnAction -= UpdateCost;
	}
	void UpdateCost(int lv) {
		TownData td = DataClass.Instance.userData.townData;

		investCost.Cost = td.GetCurrentTempleInvestCost();
	}
	#region ButtonAction
	public void ButtonAct_Invest() {
		TownData td = DataClass.Instance.userData.townData;

		// The cost is requested again after payment for the investment and for the error popup, so
		// each call gets TownData's current value.
		if (DataClass.Instance.userData.ConsumeCost(td.GetCurrentTempleInvestCost())) {
			DCUtility.soundPopAtOrigin("statUp");

			td.InvestTemple(td.GetCurrentTempleInvestCost(), 2.0f);

			//자리를 이미 차지하고 있는 게 있으면
			DialogueInvestResult[] dirs = FindObjectsOfType<DialogueInvestResult>();
			// Closes any result panel already on screen so only the new one remains.
			foreach (DialogueInvestResult dlg in dirs)
				GameObjectProvider.Instance.KillObject(dlg.gameObject);

			// 0 is the value DialogueInvestResult.Startup treats as the temple case.
			GameObjectProvider.Instance.InstancePrefab("dlgInvestResult", 0, "UIAnchor");

			if (!DCAchievementManager.Instance.GetAchieveEntityByName("investTemple").isComplete) {
				DCAchievementManager.Instance.GetAchieveEntityByName("investTemple").Increase(1);
			}
		} else {
			NotEnoughCredit.PopNotEnoughDig(td.GetCurrentTempleInvestCost());
		}
	}
	#endregion
}
