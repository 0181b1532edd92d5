/// <summary>
/// DCUtility.GetTimerState's result: running before the saved time, then timeUp.
/// </summary>
public enum TimerState {
	running,
	timeUp,
}
