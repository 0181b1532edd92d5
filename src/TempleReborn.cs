/*
 * Temple rebirth panel: it shows the rebirth cost and enables the button only once the first
 * character reaches the required level. Pressing it checks the user can pay, opens a
 * DialogueReborn, and on confirmation charges the cost and sends REBIRTH to the game's state
 * machine.
 */
using UnityEngine;
using UnityEngine.UI;

public class TempleReborn : MonoBehaviour {
	public Button rebirthButton;
	public DCCostControl rebornCost;
	
	void OnEnable() {
		if (DataClass.Instance == null) 
			return;

		UserData ud 		= DataClass.Instance.userData;
		AppData ad 			= DataClass.Instance.appData;

		rebornCost.Cost	 	= ad.rebornCost;
		// Tracks level changes of charData[0] only; OnDisable removes the same handler.
		ud.charData[0].OnLevelChange.OnAction += UpdateButton;

		UpdateButton(ud.charData[0].Level);
	}
	
	void OnDisable() {
		if (DataClass.Instance == null) 
			return;

		UserData ud 		= DataClass.Instance.userData;

		ud.charData[0].OnLevelChange.OnAction -= UpdateButton;
	}
	
	void UpdateButton(int lv) {
		// Enabled when lv + 1 is at least 100, that is from lv 99 upward.
		rebirthButton.interactable = (lv+1 >= 100);
	}

	#region ButtonAction
	public void ButtonAct_Rebirth() {
		AppData ad 	= DataClass.Instance.appData;
		UserData ud 	= DataClass.Instance.userData;
		// This check only decides whether to open the dialog; nothing is charged until the player
		// confirms.
		if (ud.IsExistCost(ad.rebornCost)) {
			DialogueReborn dlg 	= GameObjectProvider.Instance.InstancePrefab("dlgReborn", null, "UIAnchor").GetComponent<DialogueReborn>();
			dlg.Init(ActionRebirth);

		} else {
			NotEnoughCredit.PopNotEnoughDig(ad.rebornCost);
		}
	}
	void ActionRebirth(int selectNum) {

		AppData ad 	= DataClass.Instance.appData;
		UserData ud 	= DataClass.Instance.userData;
		// Option 0 is confirm. The cost is charged here, and if the balance no longer covers it
		// the shortage popup shows instead.
		if (selectNum == 0) {
			if (ud.ConsumeCost(ad.rebornCost)) {
				GameControl.Instance.fsm.SendEvent("REBIRTH");
			} else {
				NotEnoughCredit.PopNotEnoughDig(ad.rebornCost);
			}
		}
	}
	#endregion
}
