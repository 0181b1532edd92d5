using UnityEngine;

/// <summary>
/// The "levelUp" screen for the leader: Startup grows the given CharData by one level-up draw and
/// shows the gains.
/// </summary>
public class LevelUp : DCAnimateClose {

	// Shows the gains as the level-up toast does.
	public SimpleLevelUp levelUpView;

	public override void Startup(object arg = null) {
		base.Startup(arg);

		CharData data = arg as CharData;
		if (data == null)
			return;

		int atk = data.stat.atk;
		int def = data.stat.def;
		int con = data.stat.con;

		data.RandomLevelUp();

		levelUpView.Init(data, data.stat.atk - atk, data.stat.def - def, data.stat.con - con);

		DCUtility.soundPopAtOrigin("levelUp", false);
	}

	#region ButtonActions
	public void ButtonActSelect(int selectOption) {
		DCUtility.soundPopAtOrigin("click");
		GameObjectProvider.Instance.QuitObject(gameObject);
	}
	#endregion
}
