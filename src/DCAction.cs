using System;

/// <summary>
/// Event holder kept in a field that is never initialised: as a struct it is usable at once.
/// </summary>
public struct DCAction {
	public event Action OnAction;

	public void doAction() {
		if (OnAction != null)
			OnAction();
	}
}

public struct DCAction<T> {
	public event Action<T> OnAction;

	public void doAction(T v) {
		if (OnAction != null)
			OnAction(v);
	}
}
