using UnityEngine;
using System;

/// <summary>
/// Town portal dialog: option 0 pays the shown cost and goes, any other option stays.
/// </summary>
public class DialoguePortal : DCAnimateClose {

	public DCCostControl costControl;

	DCCost cost;
	Action<int> selectAction;

	void OnEnable() {
		DCUtility.soundPop(gameObject, "pop");
		GameControl.activeDialogue = gameObject;
	}
	void OnDisable() {
		GameControl.activeDialogue = null;
	}
	public void Init(DCCost cost, Action<int> handler) {
		this.cost = cost;
		selectAction = handler;
		costControl.Cost = cost;
	}
	#region ButtonActions
	public void ButtonActSelect(int selectOption) {
		DCUtility.soundPopAtOrigin("click");

		// Short of the price: the not-enough dialog opens and this one stays.
		if (selectOption == 0 && cost != null && !DataClass.Instance.userData.ConsumeCost(cost)) {
			NotEnoughCredit.PopNotEnoughDig(cost);
			return;
		}

		if (selectAction != null)
			selectAction(selectOption);

		GameObjectProvider.Instance.KillObject(gameObject);
	}
	#endregion
}
