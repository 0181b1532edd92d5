using System;

/// <summary>
/// One achievement: progress is kept in the user data flag "achieve_"+name, so it saves with the
/// game.
/// </summary>
[Serializable]
public class DCAchieveEntity {
	public string name;
	public int goal = 1;

	public int Count {
		get {
			return Math.Max(0, DataClass.Instance.userData.GetFlag("achieve_" + name));
		}
	}

	public bool isComplete {
		get {
			return Count >= goal;
		}
	}

	public void Increase(int n = 1) {
		DataClass.Instance.userData.SetFlag("achieve_" + name, Math.Min(goal, Count + n));
	}
}
