/*
 * Shows one character's face, HP and experience in a slot and keeps the bars current by
 * subscribing to that character's HP and experience events. Init moves the subscriptions to a new
 * character or hides the slot for null, and OnDisable drops them.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharSlot : MonoBehaviour
{
	public GameObject anchor;
	public Image faceImage;
	public Image hpGauge;
	public Image expGauge;
	public Text hpText;
	public Text lvText;

	private CharData charData;

	public void Init(CharData data)
	{
		// Detach from the previous character first, so its changes stop driving this slot.
		if(charData != null)
		{
			charData.OnCurrentHpChange.OnAction -= UpdateHP;
			charData.OnExpChange.OnAction -= UpdateExp;
		}

		if(data == null)
		{
			anchor.SetActive(false);
			return;
		}

		charData = data;
		anchor.SetActive(true);

		faceImage.sprite = charData.GetOriginal().faceIconSprite;

		charData.OnCurrentHpChange.OnAction += UpdateHP;
		charData.OnExpChange.OnAction += UpdateExp;

		UpdateHP(charData.CurrentHp);
		UpdateExp(charData.Exp);
		UpdateLv(charData.Level);
	}

	void OnDisable()
	{
		if(charData != null)
		{
			charData.OnCurrentHpChange.OnAction -= UpdateHP;
			charData.OnExpChange.OnAction -= UpdateExp;
		}
	}

	void UpdateHP(int hp)
	{
		hpText.text = hp.ToString();
		// Bar width is current HP over final max HP, e.g. 30 of 120 gives an x scale of 0.25.
		hpGauge.transform.localScale = new Vector3((float)hp/(int)charData.finalStat.hp,1,1);
	}

	void UpdateExp(int exp)
	{
		AppData appData = DataClass.Instance.appData;
		expGauge.transform.localScale = new Vector3(exp/appData.reqExpAtLevel.Evaluate(charData.Level),1,1);
	}

	void UpdateLv(int lv)
	{
		// The level is shown one higher than stored, so a stored 0 reads as 1.
		lvText.text = (lv + 1).ToString();
	}
}
