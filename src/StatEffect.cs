/*
 * Shows short bonus notices during play. OnEnable hides every notice except the premium one. Each
 * Pop method fills its text and restarts its object, and it skips when there is nothing to show.
 */
using UnityEngine;

#region Stat Effect
public class StatEffect : MonoBehaviour
{
	public GameObject blessingNormalObj;
	public GameObject blessingSpecialObj;
	public GameObject partyBonus;
	public GameObject premiumBonus;
	public GameObject expObj;
	public GameObject goldObj;

	public UnityEngine.UI.Text blessingNormalText;
	public UnityEngine.UI.Text blessingSpecialText;
	public UnityEngine.UI.Text partyBonusText;
	public UnityEngine.UI.Text expText;
	public UnityEngine.UI.Text goldText;

	void OnEnable()
	{
		blessingNormalObj.SetActive(false);
		blessingSpecialObj.SetActive(false);
		partyBonus.SetActive(false);
		premiumBonus.SetActive(false);
		expObj.SetActive(false);
		goldObj.SetActive(false);

		// The premium notice is turned back on right after the reset, so it appears on every
		// enable.
		premiumBonus.SetActive(true);
	}

	#region PopStatEffect
	public void PopPartyBonus()
	{
		GameData gameData = DataClass.Instance.gameData;

		// A solo party shows no penalty. Otherwise defence drops 10% per extra member, e.g. three
		// members show "DEF -20%".
		if(gameData.currentParty.Count == 1)
			return;

		partyBonusText.text = string.Format("{0} -{1}%",Localization.Get("DEF"),(gameData.currentParty.Count - 1) * 10);
		// Off then on restarts the notice even if it is still showing.
		partyBonus.SetActive(false);
		partyBonus.SetActive(true);
	}
	public void PopBlessingNormal()
	{
		UserData userData = DataClass.Instance.userData;

		// A null or None blessing shows nothing. Normal blessings read as an added value and
		// special ones as a multiplier.
		if(userData.blessingNormal == null || userData.blessingNormal.type == BlessingType.None)
			return;

		blessingNormalText.text = string.Format("{0}+{1}",Localization.Get(userData.blessingNormal.type.ToString()),userData.blessingNormal.val);
		blessingNormalObj.SetActive(false);
		blessingNormalObj.SetActive(true);
	}

	public void PopBlessingSpecial()
	{
		UserData userData = DataClass.Instance.userData;

		if(userData.blessingSpecial == null || userData.blessingSpecial.type == BlessingType.None)
			return;

		blessingSpecialText.text = string.Format("{0}x{1}",Localization.Get(userData.blessingSpecial.type.ToString()),userData.blessingSpecial.val);
		blessingSpecialObj.SetActive(false);
		blessingSpecialObj.SetActive(true);
	}

	public void PopExp(int exp)
	{
		if(exp == 0)
			return;

		// Values above 9999 use the short form from DCUtility.intToSimple, and smaller ones get
		// culture-specific group separators, e.g. 1234 as 1,234.
		expText.text = string.Format("{0} {1}",Localization.Get("EXP"),exp>9999?DCUtility.intToSimple(exp,true):exp.ToString("N0"));
		expObj.SetActive(false);
		expObj.SetActive(true);
	}

	public void PopGold(int gold)
	{
		if(gold == 0)
			return;

		goldText.text = string.Format("{0} {1}",Localization.Get("gold"), gold>9999?DCUtility.intToSimple(gold,true):gold.ToString("N0"));
		goldObj.SetActive(false);
		goldObj.SetActive(true);
	}
	#endregion
}
#endregion
