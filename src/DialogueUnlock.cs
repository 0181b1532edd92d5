/*
 * Shows what an object needs to be unlocked and, if it has a payable cost, offers an unlock
 * button. Init fills the texts, the cost and the optional icon and stores the result handler.
 * ButtonActSelect plays a sound, reports the chosen option to that handler and destroys the
 * dialog. OnEnable resets both sounds to "click", so custom sounds passed to Init hold only when
 * Init runs after the object is enabled.
 */
using UnityEngine;
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.UI;

public class DialogueUnlock : MonoBehaviour {
	public Text titleText;
	public Text messageText;
	public Text yesText, noText;
	public GameObject unlockBtnObject;
	public Image iconImage;
	public DCCostControl costControl;
	public GameObject currentCreditObject;

	string noSound;
	string yesSound;
	
	Action<int> selectAction;
	
	void OnEnable () {	
		DCUtility.soundPop(gameObject, "pop");
		GameControl.activeDialogue = gameObject;
		
		noSound = yesSound = "click";
	}
	void OnDisable () {
		GameControl.activeDialogue = null;
	}
	public void Init (string title, Sprite iconSprite, UnlockCondition unlockCond
	                  , Action<int> handler
	                  , string yesSoundName = "", string noSoundName = "") {
		titleText.text = title;
		messageText.text = unlockCond.GetUnlockCondString();
		noText.text  = Localization.Get("ok");

		selectAction = handler;

		// Costs of type notAvailable or free hide both the unlock button and the credit display,
		// leaving only the "ok" button.
		if (unlockCond.unlockCost.type == DCCostType.notAvailable || unlockCond.unlockCost.type == DCCostType.free) {
			unlockBtnObject.SetActive(false);

			currentCreditObject.SetActive(false);
		} else {
			unlockBtnObject.SetActive(true);
			yesText.text 			= Localization.Get("unlock");
			costControl.Cost 		= unlockCond.unlockCost;

			currentCreditObject.SetActive(true);
		}
		
		// Without an icon sprite the image is hidden rather than shown empty.
		if (iconSprite == null) {
			iconImage.gameObject.SetActive(false);
		} else {
			iconImage.gameObject.SetActive(true);
			iconImage.sprite 		= iconSprite;	
			iconImage.SetNativeSize();
		}
		
		// Empty or null sound names keep the "click" default.
		if (!string.IsNullOrEmpty(yesSoundName))
			yesSound = yesSoundName;
		if (!string.IsNullOrEmpty(noSoundName))
			noSound = noSoundName;
	}
	#region ButtonActions
	public void ButtonActSelect(int selectOption) {
		// Option 0 plays yesSound; any other option plays noSound. The handler is called before
		// the dialog is removed.
		DCUtility.soundPopAtOrigin(selectOption == 0 ? yesSound : noSound);
		
		if (selectAction != null)
			selectAction(selectOption);
		
		GameObjectProvider.Instance.KillObject(gameObject);
	}
	#endregion
}
