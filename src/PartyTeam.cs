/*
 * Lays out the party's slots and queues deaths during battle so each gets a quick-resurrect prompt
 * in turn. CharDead adds the dead character to dieSlot and, when no prompt is open, starts
 * PopResurrectDlg on the first one; SelectResurrect applies the choice, removes that character and
 * opens the next prompt. deadDepth counts the deaths still waiting on a prompt.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PartyTeam : MonoBehaviour {

	public PartySlot[] partySlot;
	public Transform[] teamFormation;

	public List<CharData> dieSlot;

	int deadDepth;

	void OnEnable () {
		StopAllCoroutines();

		if (DataClass.Instance == null) return;

		if (dieSlot == null)
			dieSlot = new List<CharData>();
		dieSlot.Clear();
		deadDepth = 0;

		DataClass.Instance.gameData.partyTeam = this;
		UpdatePage();
	}

	public void Refresh() {
		UpdatePage();
	}

	public PartySlot GetPartySlot(CharData data) {
		for (int i = 0; i < partySlot.Length; i++) {
			if (partySlot[i].charData == data)
				return partySlot[i];
		}
		return null;
	}

	void UpdatePage() {
		GameData gd = DataClass.Instance.gameData;

		// The formation is picked by party size, so a party of 3 uses teamFormation[2] and slot i
		// sits at its child i; the party must have at least one member.
		Transform form = teamFormation[gd.currentParty.Count-1];
		for (int i = 0; i < partySlot.Length; i++) {
			if (i >= gd.currentParty.Count) {
				partySlot[i].gameObject.SetActive(false);
				continue;
			}
			partySlot[i].gameObject.SetActive(true);
			partySlot[i].transform.position = form.GetChild(i).position;
			partySlot[i].Init(gd.currentParty[i]);
		}
	}

	public void CharDead (PartySlot slot) {
		// A death during the interview state loses at once, with no prompt.
		if (GameControl.Instance.fsm.ActiveStateName == "interview") {
			GameControl.Instance.fsm.SendEvent("LOSE");
		}

		else if (GameControl.Instance.fsm.ActiveStateName == "battle") {
			if (dieSlot.Contains(slot.charData))
				return;
			// Only the first character's deaths are counted in the game record.
			if (slot.charData == DataClass.Instance.userData.charData[0])
				DataClass.Instance.userData.gameRecord.deathNum ++;

			dieSlot.Add(slot.charData);
			if (deadDepth == 0) {
				StopAllCoroutines();
				StartCoroutine(PopResurrectDlg(dieSlot[0]));
			}
			deadDepth ++;
		}
	}

	IEnumerator PopResurrectDlg(CharData data) {
		yield return new WaitForSeconds(0.1f);
		DialogueQuickResurrect dlg = GameObjectProvider.Instance.InstancePrefab("dlgQuickResurrect", null, "UIAnchor").GetComponent<DialogueQuickResurrect>();
		dlg.Init(data, (int num) => {
			SelectResurrect(data, num);
		});
	}

	void SelectResurrect(CharData data, int selectNum) {
		UserData ud = DataClass.Instance.userData;

		if (selectNum == 0) {
			// If the cost can't be paid, the character leaves the queue with neither a heal nor a
			// call to GameControl.CharDead.
			if (ud.ConsumeCost(data.GetQuickResurrectCost())) {
				data.CurrentHp = (int)data.finalStat.hp;

				if (ToasterMessage.Instance != null)
					ToasterMessage.Instance.SetSimpleMessage(Localization.Get("saveFriend2"), "pop");
			}
		}
		else {
			GameControl.Instance.CharDead(data);
		}

		dieSlot.Remove(data);
		
		if (dieSlot.Count > 0) {
			StopAllCoroutines();
			StartCoroutine(PopResurrectDlg(dieSlot[0]));
		}

		deadDepth --;
	}
}
