/*
 * Town shop slots that spend the user's currency on food, a full-party heal and potions, plus a
 * reborn screen. Each purchase calls UserData.ConsumeCost, credits what was bought, invests the
 * spent cost in the temple and saves user data. When currency is short, NotEnoughCredit opens the
 * shop prompt. Toasts appear only if the toaster exists, and the food toasts and full-health toast
 * appear only when no toast is showing.
 */
using UnityEngine;
using UnityEngine.UI;

#region FoodBuySlot
public class FoodBuySlot : MonoBehaviour
{
	public UnityEngine.UI.Text foodText;
	public DCCostControl foodCost;

	void OnEnable()
	{
		if(DataClass.Instance == null)
			return;

		UpdateFoodData();
	}

	void OnLocalize()
	{
		UpdateFoodData();
	}

	void UpdateFoodData()
	{
		AppData data = DataClass.Instance.appData;
		foodText.text = string.Format(Localization.Get("foodPurchase"),data.foodUnit);
		foodCost.Cost = data.foodCost;
	}

	public void ButtonActBuy()
	{
		UserData user = DataClass.Instance.userData;
		AppData data = DataClass.Instance.appData;

		// Buying is refused at 300 food or more, the same cap the food gauge uses. Below it a
		// purchase can pass 300, e.g. 290 plus a unit of 50 gives 340.
		if(user.FoodNum >= 300)
		{
			if(ToasterMessage.Instance != null && ToasterMessage.Instance.displayAnchor.childCount == 0)
				ToasterMessage.Instance.SetSimpleMessage(Localization.Get("allFullFood"),"alarm");
			return;
		}

		if(user.ConsumeCost(data.foodCost))
		{
			user.FoodNum += (int)data.foodUnit;
            DCUtility.soundPopAtOrigin("buySell");
            if(ToasterMessage.Instance != null && ToasterMessage.Instance.displayAnchor.childCount == 0)
				ToasterMessage.Instance.SetSimpleMessage(Localization.Get("foodBuy"),"alarm");

			user.townData.InvestTemple(data.foodCost,1);

			DataClass.Instance.SaveUserData();
		}
		else
		{
			NotEnoughCredit.PopNotEnoughDig(data.foodCost);
		}
	}
}
#endregion
#region HealBuySlot
public class HealBuySlot : MonoBehaviour
{
	public DCCostControl healCost;

	void OnEnable()
	{
		if(DataClass.Instance == null)
			return;

		UpdateData();
	}

	void UpdateData()
	{
		AppData appData = DataClass.Instance.appData;
		UserData user = DataClass.Instance.userData;

		// The cost scales with party size, e.g. a recovery amount of 10 with four characters gives
		// 40 in the recovery cost's currency.
		healCost.Cost = new DCCost(appData.recoveryCost.type, (int)appData.recoveryCost.amount * user.charData.Count);
	}

	void RecoveryAllChar()
	{
		UserData user = DataClass.Instance.userData;
        DCUtility.soundPopAtOrigin("recovery");
        for(int i = 0; i < user.charData.Count; i++)
		{
			user.charData[i].CurrentHp = (int)user.charData[i].finalStat.hp;
		}
	}

	/// <summary>
	/// True only when every character's current HP equals its final max HP, and an empty party
	/// counts as full.
	/// </summary>
	bool CheckAllChar()
	{
		UserData user = DataClass.Instance.userData;

		for(int i = 0; i < user.charData.Count; i++)
		{
			if(user.charData[i].CurrentHp != (int)user.charData[i].finalStat.hp)
				return false;
		}

		return true;
	}

	public void ButtonActBuy()
	{
		UserData user = DataClass.Instance.userData;

		if(CheckAllChar())
		{
			if(ToasterMessage.Instance != null && ToasterMessage.Instance.displayAnchor.childCount == 0)
				ToasterMessage.Instance.SetSimpleMessage(Localization.Get("allFullHeath"),"alarm");

			return;
		}

		// Uses the cost on the control, which was computed at enable from the party size at that
		// time.
		if(user.ConsumeCost(healCost.Cost))
		{
			RecoveryAllChar();

			user.townData.InvestTemple(healCost.Cost,1);

			if(ToasterMessage.Instance != null)
				ToasterMessage.Instance.SetSimpleMessage(Localization.Get("recoveryAll"),"alarm");

			DataClass.Instance.SaveUserData();
		}
		else
		{
			NotEnoughCredit.PopNotEnoughDig(healCost.Cost);
		}
	}
}
#endregion
#region PotionBuySlot
public class PotionBuySlot : MonoBehaviour
{
	public string potionId;
	public Image potionImage;
	public UnityEngine.UI.Text potionValText;
	public DCCostControl potionCost;
	public Text potionOverlapCountText;
	public GameObject buyEffect;
	void OnEnable()
	{
		if(DataClass.Instance == null)
			return;
		buyEffect.SetActive (false);

		UpdatePotionData();
	}

	void UpdatePotionData()
	{
		ItemOriginalData data = ItemOriginalData.dict[potionId];
		potionImage.sprite = data.sNameVal[0].GetSprite();
		potionValText.text = string.Format("HP + {0}",data.sNameVal[0].val);
		potionCost.Cost = data.standardCost;

		ItemData hasData = DataClass.Instance.userData.GetItemDataById(potionId);

		potionOverlapCountText.text = hasData==null?"0":hasData.overlapCount.ToString();
	}

	public void ButtonActBuy()
	{
        DCUtility.soundPopAtOrigin("click");
        UserData user = DataClass.Instance.userData;
		ItemOriginalData data = ItemOriginalData.dict[potionId];
	
		if(user.ConsumeCost(data.standardCost))
		{
            DCUtility.soundPopAtOrigin("buySell");
            ItemData hasData = user.GetItemDataById(potionId);
			user.townData.InvestTemple(data.standardCost,1);

			// The first purchase adds a new common item, and later ones only raise its stack
			// count.
			if(hasData == null)
			{
				user.inventory.Add(new ItemData(data, 0, ItemGradeType.Common));
			}
			else
			{
				hasData.overlapCount++;
			}

			// The refresh shows the new owned count.
			UpdatePotionData();
			
			DataClass.Instance.SaveUserData();

			// Toggling off then on restarts the purchase effect even when it is already showing.
			buyEffect.SetActive (false);
			buyEffect.SetActive (true);
		}
		else
		{
			NotEnoughCredit.PopNotEnoughDig(data.standardCost);
		}
	}
}
#endregion
#region Reborn
public class Reborn : MonoBehaviour
{
	public Image charImage;
	public Button rebornButton;
	public Animator anim;

	void OnEnable()
	{
		if(DataClass.Instance == null)
			return;

		UserData userData = DataClass.Instance.userData;

		charImage.sprite = userData.charData[0].GetOriginal().fullBodySprite;
		charImage.SetNativeSize();
		rebornButton.interactable = true;
	}

	public void ButtonActReborn()
	{
		// The button stays disabled until the next enable, so repeated clicks cannot restart the
		// animation.
		rebornButton.interactable = false;
		// 버튼을 누르면 리본 애니메이션을 플레이 한다.
		anim.Play("out",-1,0);
	}
}
#endregion
