public enum TimerState {
	none,
	running,
	timeUp,
}
