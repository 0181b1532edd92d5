using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The "levelUp" screen for the leader: Startup grows the given CharData by one level-up draw and
/// shows the gains.
/// </summary>
public class LevelUp : DCAnimateClose {

	public Image faceImage;
	public Text levelUpText;

	public override void Startup(object arg = null) {
		base.Startup(arg);

		CharData data = arg as CharData;
		if (data == null)
			return;

		int atk = data.stat.atk;
		int def = data.stat.def;
		int con = data.stat.con;

		data.RandomLevelUp();

		faceImage.sprite = data.GetOriginal().faceIconSprite;
		// Same text as SimpleLevelUp; the level is zero-based, so one is added for display.
		levelUpText.text = string.Format("LV <color=lime>{0}</color> {1}<color=yellow>+{2}</color> {3}<color=yellow>+{4}</color> {5}<color=yellow>+{6}</color>", data.Level + 1, Localization.Get("ATK"), (int)data.stat.atk - atk, Localization.Get("DEF"), (int)data.stat.def - def, Localization.Get("CON"), (int)data.stat.con - con);

		DCUtility.soundPopAtOrigin("levelUp", false);
	}

	#region ButtonActions
	public void ButtonActSelect(int selectOption) {
		DCUtility.soundPopAtOrigin("click");
		GameObjectProvider.Instance.QuitObject(gameObject);
	}
	#endregion
}
