/*
 * Confirmation dialog for rebirth: on enable it shows the rebirth cost from AppData and a
 * description formatted with 3. It registers itself as GameControl.activeDialogue until disabled.
 * A button passes its option to the handler given by Init, then the dialog destroys itself.
 */
using UnityEngine;
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.UI;
using CodeStage.AntiCheat.Storage;

public class DialogueReborn : DCAnimateClose {

	public Text rebornText;

	public DCCostControl rebornCost;

	Action<int> selectAction;
	string noSound;
	string yesSound = "statUp";

	void OnEnable() {
		DCUtility.soundPop(gameObject, "pop");
		GameControl.activeDialogue = gameObject;
		noSound 					= "click";

		rebornCost.Cost = DataClass.Instance.appData.rebornCost;
		rebornText.text = string.Format(Localization.Get("rebornDesc"), 3);
	}
	void OnDisable () {
		GameControl.activeDialogue = null;
	}
	public void Init(Action<int> handler) {
		selectAction = handler;
	}
	#region ButtonActions
	public void ButtonActSelect(int selectOption) {
		// Option 0 is "yes" and plays yesSound; any other option plays noSound.
		DCUtility.soundPopAtOrigin(selectOption == 0 ? yesSound : noSound);

		// The handler runs before the dialog is destroyed, and only if Init supplied one.
		if (selectAction != null)
			selectAction(selectOption);

		GameObjectProvider.Instance.KillObject(gameObject);
	}
	#endregion
}
