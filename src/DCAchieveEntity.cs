using System;

/// <summary>
/// One achievement: progress is kept in the user data flag "achieve_"+name, so it saves with the
/// game. An entity without a name never completes and keeps nothing.
/// </summary>
[Serializable]
public class DCAchieveEntity {
	public string name;
	public int goal = 1;

	[NonSerialized] int localCount;

	public int Count {
		get {
			UserData ud = UserDataOrNull();
			if (ud == null)
				return localCount;
			return Math.Max(0, ud.GetFlag("achieve_" + name));
		}
	}

	public bool isComplete {
		get {
			return !string.IsNullOrEmpty(name) && Count >= goal;
		}
	}

	public void Increase(int n = 1) {
		int count = Math.Min(goal, Count + n);
		UserData ud = UserDataOrNull();
		if (ud == null)
			localCount = count;
		else
			ud.SetFlag("achieve_" + name, count);
	}

	UserData UserDataOrNull() {
		if (string.IsNullOrEmpty(name) || DataClass.Instance == null)
			return null;
		return DataClass.Instance.userData;
	}
}
