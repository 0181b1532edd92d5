/*
 * Runs the temple's blessing page. Three "normal" blessings (ATK, DEF, CON) share one value and
 * one gold cost, both floored from AppData curves at the current temple level. Two "special"
 * blessings (gold, EXP) cost AppData's specialBlessingCost and grant a x2 multiplier. The user has
 * one normal and one special blessing slot; buying a blessing replaces what is in that slot for 20
 * battles. Replacing an active blessing first asks for confirmation. The page redraws whenever the
 * temple level changes, through a subscription kept between OnEnable and OnDisable.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.UI;

public class TempleBlessing : MonoBehaviour {
	public Text atkBlessingText;
	public Text defBlessingText;
	public Text conBlessingText;

	public DCCostControl atkBlessingCost;
	public DCCostControl defBlessingCost;
	public DCCostControl conBlessingCost;

	public Text expBlessingText;
	public Text goldBlessingText;
	public DCCostControl expBlessingCost;
	public DCCostControl goldBlessingCost;

	private TownData td;
	private AppData ad;
	private UserData ud;

	void OnEnable() {
		if (DataClass.Instance == null)
			return;

		td = DataClass.Instance.userData.townData;
		ad = DataClass.Instance.appData;
		ud = DataClass.Instance.userData;	

		// Paired with the removal in OnDisable, so the handler is attached only while the page is
		// active.
		ud.townData.OnTempleLevelChange.OnAction += UpdatePage;

		UpdatePage();
	}
	void OnLocalize() {
		UpdatePage();
	}
	void OnDisable() {
		if (DataClass.Instance == null)
			return;

		ud.townData.OnTempleLevelChange.OnAction -= UpdatePage;
	}
	/// <summary>
	/// The level argument is ignored; the temple level is read again from TownData.
	/// </summary>
	void UpdatePage(int level = 0) {
    	ObscuredInt templeLevel = td.TempleLevel;

		// Floors the curve value, so for example 4.7 at this level shows as +4.
		ObscuredInt totalChange = Mathf.FloorToInt(ad.blessingValAtLevel.Evaluate(templeLevel));

		atkBlessingText.text 	= string.Format("<color=white>{0}, </color>{1}+{2}"
			, Localization.Get("during20battle")
			, Localization.Get("ATK")
			, totalChange);

		defBlessingText.text 	= string.Format("<color=white>{0}, </color>{1}+{2}"
			, Localization.Get("during20battle")
			, Localization.Get("DEF")
			, totalChange);

		conBlessingText.text 	= string.Format("<color=white>{0}, </color>{1}+{2}"
			, Localization.Get("during20battle")
			, Localization.Get("CON")
			, totalChange);

		expBlessingText.text 	= string.Format("<color=white>{0}, </color>{1} x {2}"
			, Localization.Get("during20battle")
			, Localization.Get("EXP")
			, 2);

		goldBlessingText.text 	= string.Format("<color=white>{0}, </color>{1} x {2}"
			, Localization.Get("during20battle")
			, Localization.Get("gold")
			, 2);

		DCCost totalBless = new DCCost(DCCostType.gold
			, Mathf.FloorToInt(ad.blessingCostAtLevel.Evaluate(templeLevel))
			);
		// All three normal blessings share the same DCCost instance.
		atkBlessingCost.Cost = defBlessingCost.Cost = conBlessingCost.Cost = totalBless;

		expBlessingCost.Cost = goldBlessingCost.Cost = ad.specialBlessingCost;
	}

	void BlessingNormalAdjust(BlessingType bType) {
		// An existing blessing of any type other than None triggers a confirmation dialog. The
		// purchase then runs only from its callback, and option 1 (cancel) aborts in
		// ActionBlessingNormalAdjust.
		if (ud.blessingNormal != null && ud.blessingNormal.type != BlessingType.None) {
			Dialogue dlg = GameObjectProvider.Instance.InstancePrefab("dlg", null, "UIAnchor").GetComponent<Dialogue>();
			dlg.Init(Localization.Get("blessing")
			         , null
			         , Localization.Get("blessingOverrap")
			         , Localization.Get("yes"), Localization.Get("cancel")
			         , (num)=>{
				ActionBlessingNormalAdjust(bType, num);
			}
			, null, null);
		} else ActionBlessingNormalAdjust(bType, 0);
	}
	void ActionBlessingNormalAdjust(BlessingType bType, int selectNum) {
		if (selectNum == 1)
			return;
		// Value and cost are recomputed here, not taken from the page, so they match the temple
		// level at the moment of purchase.
		ObscuredInt totalChange = Mathf.FloorToInt(ad.blessingValAtLevel.Evaluate(td.TempleLevel));

		DCCost totalBless = new DCCost(DCCostType.gold
			, Mathf.FloorToInt(ad.blessingCostAtLevel.Evaluate(td.TempleLevel))
			);

		if (ud.ConsumeCost(totalBless)) {
			DCUtility.soundPopAtOrigin("recovery");

			if (ud.blessingNormal == null)
				ud.blessingNormal = new BlessingData();
			
			ud.blessingNormal.type	= bType;
			ud.blessingNormal.val	= totalChange;
			ud.blessingNormal.remainTurn = 20;

			// The gold spent also counts as temple investment with factor 1.0.
			ud.townData.InvestTemple(totalBless, 1.0f);

			DialogueBlessing dlg = GameObjectProvider.Instance.InstancePrefab("dlgBlessing", null, "UIAnchor").GetComponent<DialogueBlessing>();
			dlg.Init(bType, totalChange);

			ud.OnBlessingChange.doAction();
			
			// The achievement is increased by one per purchase until it is complete.
			if (!DCAchievementManager.Instance.GetAchieveEntityByName("getBlessing").isComplete) {
				DCAchievementManager.Instance.GetAchieveEntityByName("getBlessing").Increase(1);
			}
		} else {
			NotEnoughCredit.PopNotEnoughDig(totalBless);
		}
	}

	void BlessingSpecialAdjust(BlessingType bType) {
		if (ud.blessingSpecial != null && ud.blessingSpecial.type != BlessingType.None) {
			Dialogue dlg = GameObjectProvider.Instance.InstancePrefab("dlg", null, "UIAnchor").GetComponent<Dialogue>();
			dlg.Init(Localization.Get("blessing")
			         , null
			         , Localization.Get("blessingOverrap")
			         , Localization.Get("yes"), Localization.Get("cancel")
			         , (num)=>{
				ActionBlessingSpecialAdjust(bType, num);
			}
			, null, null);
		} else ActionBlessingSpecialAdjust(bType, 0);
	}
	void ActionBlessingSpecialAdjust(BlessingType bType, int selectNum) {
		if (selectNum == 1)
			return;
		if (ud.ConsumeCost(ad.specialBlessingCost)) {
			DCUtility.soundPopAtOrigin("recovery");

			if (ud.blessingSpecial == null)
				ud.blessingSpecial = new BlessingData();
			
			ud.blessingSpecial.type	= bType;
			// Starts at 1; GoldCollect and EXP, the only types the buttons send here, raise it to
			// 2.
			ud.blessingSpecial.val	= 1;
		
			switch (bType) {
			case BlessingType.GoldCollect:
				ud.blessingSpecial.val = 2;
				break;
			case BlessingType.EXP:
				ud.blessingSpecial.val = 2;
				break;
			}

			ud.blessingSpecial.remainTurn = 20;

			// Temple investment is credited as 1 dia whatever specialBlessingCost actually
			// charged.
			ud.townData.InvestTemple(new DCCost(DCCostType.dia,1), 1.0f);

			DialogueBlessing dlg = GameObjectProvider.Instance.InstancePrefab("dlgBlessing", null, "UIAnchor").GetComponent<DialogueBlessing>();
			dlg.Init(bType, ud.blessingSpecial.val);

			ud.OnBlessingChange.doAction();

			if (!DCAchievementManager.Instance.GetAchieveEntityByName("getBlessing").isComplete) {
				DCAchievementManager.Instance.GetAchieveEntityByName("getBlessing").Increase(1);
			}
		} else {
			NotEnoughCredit.PopNotEnoughDig(ad.specialBlessingCost);
		}
	}

	#region ButtonActions
	public void ButtonActATK() {
		BlessingNormalAdjust(BlessingType.ATK);
	}
	public void ButtonActDEF() {
		BlessingNormalAdjust(BlessingType.DEF);
	}
	public void ButtonActCON() {
		BlessingNormalAdjust(BlessingType.CON);
	}
	public void ButtonActGold() {
		BlessingSpecialAdjust(BlessingType.GoldCollect);
	}
	public void ButtonActExp() {
		BlessingSpecialAdjust(BlessingType.EXP);
	}
	#endregion
}
