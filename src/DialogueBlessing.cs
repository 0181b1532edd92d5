/*
 * Fills a one-line result text for a granted blessing. EXP and GoldCollect read as multipliers,
 * for example "EXP x 2", and every other type reads as an additive bonus, for example "ATK+4".
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.UI;

public class DialogueBlessing : MonoBehaviour {
	public Text blessingText;

	public void Init(BlessingType blessingType, int val) {
		if (blessingType == BlessingType.EXP || blessingType == BlessingType.GoldCollect)
			blessingText.text 	= string.Format("{0}, {1} x {2}"
			                                    , Localization.Get("during20battle")
			                                    , Localization.Get(blessingType.ToString())
			                                    , val);		
		else
		blessingText.text 	= string.Format("{0}, {1}+{2}"
		 , Localization.Get("during20battle")
		 , Localization.Get(blessingType.ToString())
		 , val);
	}
}
