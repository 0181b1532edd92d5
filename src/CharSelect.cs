/*
 * Drives the character-select screen: it walks a wrapping list of playable characters, shows each
 * one's portrait, name and stats, and decides whether the start button is usable. SelectChar
 * clamps the page and then calls UpdatePage, which sets the reborn or normal look and calls
 * UpdateStat and UpdataLock. Those two read the shared currentChar and currentBonusSelect fields.
 * The user data flag "charSelectType" equal to 0 means reborn mode, where one of ATK, DEF or CON
 * must get a +3 bonus before starting. Unlocking goes through a DialogueUnlock whose result comes
 * back to ActionUnlock.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Security.Cryptography;
using CodeStage.AntiCheat.ObscuredTypes;
using CodeStage.AntiCheat.Storage;
using UnityEngine.UI;

public class CharSelect : MonoBehaviour {
	public Color normalColor;
	public Color rebornColor;

	public GameObject[] rebornMark;
	
	public Image bgImage;

	public Image charImage;

	public Text charNameText;

	//숙련도
	public GameObject bonusSelectObj;
	public Text titleText;
	public Button atkBtn, defBtn, conBtn;

	public Button startBtn;

	public Text atkText;
	public Text defText, conText, hpText, spcText;

	public GameObject lockObject;
	public GameObject bonusMark;

	public Animator pageAnim;

	/// <summary>
	/// Index into CharOriginalData.playerableList of the shown character; SelectChar keeps it
	/// wrapped into range.
	/// </summary>
	private int startPage = 0;

	private CharOriginalData currentChar;
	/// <summary>
	/// Chosen bonus stat: 0 none, 1 ATK, 2 DEF, 3 CON. It is not cleared when the page changes, so
	/// a choice carries over to the next character.
	/// </summary>
	private int currentBonusSelect = 0;
	
	void OnEnable () {
		// Does nothing outside the start scene or before DataClass exists, because every later
		// step reads DataClass.Instance.userData.
		if (GameObject.FindGameObjectWithTag("StartScene") == null || DataClass.Instance == null)
			return;
		
		GameRecord gr = DataClass.Instance.userData.gameRecord;
		// The number in the title counts reborns plus deaths plus one; for example 2 reborns and 1
		// death give 4.
		titleText.text = string.Format(Localization.Get("selectChar"), (gr.rebornNum+gr.deathNum+1));

		SelectChar(startPage);

		// Selects the same page again after the end of the frame, so the layout is refreshed once
		// more after enabling.
		StartCoroutine("SelectRepeat");

	}
	IEnumerator SelectRepeat() {
		yield return new WaitForEndOfFrame();

		SelectChar(startPage);
	}

	void OnLocalize() {
		GameRecord gr = DataClass.Instance.userData.gameRecord;
		titleText.text = string.Format(Localization.Get("selectChar"), (gr.rebornNum+gr.deathNum+1));
		SelectChar(startPage);
	}
	//char 관련
	#region char
	void SelectChar(int num) {
		// Wraps both ways: -1 becomes the last index and Count becomes 0, which lets Next and Prev
		// cycle endlessly.
		startPage = num;
		if (startPage < 0)
			startPage = CharOriginalData.playerableList.Count -1;
		if (startPage >= CharOriginalData.playerableList.Count)
			startPage = 0;
		
		currentChar = CharOriginalData.playerableList[startPage];

		UpdatePage();
	}
	void UpdatePage() {
		//원초
		if (DataClass.Instance.userData.GetFlag("charSelectType") == 0) {
			bonusSelectObj.SetActive(true);

			for (int i = 0; i < rebornMark.Length; i++) {
				rebornMark[i].SetActive(true);
			}

			bgImage.color = rebornColor;
		} else {
			bonusSelectObj.SetActive(false);

			for (int i = 0; i < rebornMark.Length; i++) {
				rebornMark[i].SetActive(false);
			}
			
			bgImage.color = normalColor;
		}

		

		UpdateStat();
		UpdataLock();
	}
	#region BonusSelect
	void UpdateStat() {
		UserData ud = DataClass.Instance.userData;

		// Hidden first, then shown again only by the block whose stat matches currentBonusSelect.
		// Because that field holds one value, at most one mark ends up visible.
		bonusMark.SetActive(false);

		charImage.sprite = currentChar.fullBodySprite;
		charImage.SetNativeSize();

		charNameText.text = Localization.Get(currentChar.fullName);

		// Bonus buttons start usable only in reborn mode; the selected stat's block below then
		// disables its own button so it can't be chosen twice.
		atkBtn.interactable = conBtn.interactable = defBtn.interactable = DataClass.Instance.userData.GetFlag("charSelectType") == 0;


		//atk

		if (ud.rebirthAtkBonus > 0 || currentBonusSelect == 1) {
			ObscuredInt bonusAmount = 0;
			if (currentBonusSelect == 1) {
				bonusMark.SetActive(true);
				// Places the mark 10 units left of the chosen stat's label.
				bonusMark.transform.localPosition = atkText.transform.localPosition - new Vector3(10, 0, 0);
				atkBtn.interactable = false;
				
				bonusAmount = 3;
			} else {
				if (ud.GetFlag("charSeletType") == 0)
					atkBtn.interactable = true;
			}
			
			bonusAmount += ud.rebirthAtkBonus;
			
			atkText.text = string.Format("{0} : {1}", Localization.Get("ATK"), ((int)currentChar.stat.atk + (int)bonusAmount));
			atkText.text += string.Format(" <color=#ffdd00>(+{0})</color>", bonusAmount);
		} else {
			atkText.text = string.Format("{0} : {1}", Localization.Get("ATK"), currentChar.stat.atk);
		}

		//def

		if (ud.rebirthDefBonus > 0 || currentBonusSelect == 2) {
			ObscuredInt bonusAmount = 0;
			if (currentBonusSelect == 2) {
				bonusMark.SetActive(true);
				bonusMark.transform.localPosition = defText.transform.localPosition - new Vector3(10, 0, 0);
				defBtn.interactable = false;
				
				bonusAmount = 3;
			} else {
				if (ud.GetFlag("charSeletType") == 0)
					defBtn.interactable = true;
			}
			bonusAmount += ud.rebirthDefBonus;
			
			defText.text = string.Format("{0} : {1}", Localization.Get("DEF"), ((int)currentChar.stat.def + (int)bonusAmount));
			defText.text += string.Format(" <color=#ffdd00>(+{0})</color>", bonusAmount);
		} else {
			defText.text = string.Format("{0} : {1}", Localization.Get("DEF"), currentChar.stat.def);
		}
		
		//con
		
		if (ud.rebirthConBonus > 0 || currentBonusSelect == 3) {
			ObscuredInt bonusAmount = 0;
			if (currentBonusSelect == 3) {
				bonusMark.SetActive(true);
				bonusMark.transform.localPosition = conText.transform.localPosition - new Vector3(10, 0, 0);
				conBtn.interactable = false;
				
				bonusAmount = 3;
			} else {
				if (ud.GetFlag("charSeletType") == 0)
					conBtn.interactable = true;
			}
			bonusAmount += ud.rebirthConBonus;
			
			conText.text = string.Format("{0} : {1}", Localization.Get("CON"), ((int)currentChar.stat.con + (int)bonusAmount));
			conText.text += string.Format(" <color=#ffdd00>(+{0})</color>", bonusAmount);
		} else {
			conText.text = string.Format("{0} : {1}", Localization.Get("CON"), currentChar.stat.con);
		}
		
		hpText.text = string.Format("{0} : {1}", Localization.Get("HP"), currentChar.stat.hp);
		// The special value's ToString, lowercased, is used as the localization key.
		spcText.text = string.Format("{0} : {1}", Localization.Get("SPC"), Localization.Get(currentChar.stat.spc.ToString().ToLower()));
	}

	/// <summary>
	/// Called by the ATK, DEF and CON buttons with 1, 2 or 3. It redraws the stats and the lock
	/// state, because choosing a bonus is what enables Start in reborn mode.
	/// </summary>
	public void ButtonActBonusSelect(int selectNum) {
		currentBonusSelect = selectNum;

		UpdateStat();
		UpdataLock();
	}
	#endregion
	void UpdataLock() {
		UserData ud = DataClass.Instance.userData;

		// A character counts as available when its unlock condition is met or its id is already in
		// the user's unlocked list.
		if (currentChar.unlockCond.IsUnlockAvailable() || ud.IsUnlockedObj(currentChar.id)) {
			lockObject.SetActive(false);

			// In reborn mode Start stays disabled until a bonus stat is picked.
			if (DataClass.Instance.userData.GetFlag("charSelectType") == 0 && currentBonusSelect == 0) {
				startBtn.interactable = false;
			} else {
				startBtn.interactable = true;
			}
		} else {
			lockObject.SetActive(true);

			startBtn.interactable = false;
		}
	}
	#endregion
	#region ButtonActions
	public void ButtonActNext () {
		SelectChar(startPage + 1);

		// Restarts the "pop" animation from time 0 on each page turn.
		pageAnim.Play("pop", -1, 0f);
	}
	public void ButtonActPrev() {
		SelectChar(startPage - 1);
		
		pageAnim.Play("pop", -1, 0f);
	}
	public void ButtonActUnlock() {
		// Characters without unlock conditions open no dialog.
		if (currentChar.unlockCond.unlockCond == null || currentChar.unlockCond.unlockCond.Count == 0)
			return;
		
		DialogueUnlock dlg 	= GameObjectProvider.Instance.InstancePrefab("dlgUnlock", null, "UIAnchor").GetComponent<DialogueUnlock>();
		dlg.Init(Localization.Get("charUnlock")
		         , null
		         , currentChar.unlockCond
		         , ActionUnlock
		         , null, null);
	}
	
	void ActionUnlock(int selectNum) {
		// Option 1 is the dialog's "no" button, so it leaves without charging.
		if (selectNum == 1)
			return;
		
		UserData ud = DataClass.Instance.userData;
		
		// The id is recorded only if the cost was paid. The page is then refreshed so the lock
		// hides and Start re-evaluates.
		if (ud.ConsumeCost(currentChar.unlockCond.unlockCost)) {		
			ud.unlockObjID.Add(currentChar.id);
			
			UpdatePage();
		} else {
			NotEnoughCredit.PopNotEnoughDig(currentChar.unlockCond.unlockCost);
		}
	}

	public void ButtonActStart () {
		// Stores the shown character and the bonus choice (0 if none) before sending START to the
		// game's state machine.
		DataClass.Instance.userData.SetMainCharacter(CharOriginalData.playerableList[startPage].id, currentBonusSelect);

		GameControl.Instance.fsm.SendEvent("START");
	}
	#endregion
}
