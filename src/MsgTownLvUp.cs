using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Toast content for a town building level-up: 0 temple, 1 shop, 2 merc hall.
/// </summary>
public class MsgTownLvUp : MonoBehaviour {

	public Text msgText;

	static readonly string[] msgKeys = { "templeLvUp", "shopLvUp", "mercLvUp" };

	public void Init(int type, int level) {
		// Levels are stored zero-based, so one is added for display.
		msgText.text = string.Format(Localization.Get(msgKeys[type]), level + 1);
	}
}
