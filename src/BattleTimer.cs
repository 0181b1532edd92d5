/*
 * Counts down the battle timer kept in GameData and shows it as rounded-up text and a gauge.
 * Enabling subscribes UpdateTimer to OnTimerChange, paints the current value and starts ticking;
 * disabling stops ticking and unsubscribes.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.UI;

public class BattleTimer : MonoBehaviour {

	public Text timeText;
	public Transform timeGauge;
	public ObscuredFloat updateInterval;

	private float nextUpdateTime;
	private bool isStarted;
	private bool isTimeOvered;
	GameData gd;

	void OnEnable() {
		if (DataClass.Instance == null) return;
		isStarted = false;
		isTimeOvered = false;
		gd = DataClass.Instance.gameData;
		gd.OnTimerChange.OnAction += UpdateTimer;
		UpdateTimer(gd.Timer);
		StartTimer();
	}

	public void StartTimer() {
		isStarted = true;
		nextUpdateTime = Time.time + updateInterval;
	}

	public void StopTimer() {
		isStarted = false;
	}

	void UpdateTimer(float timer) {
		timeText.text = Mathf.CeilToInt(timer).ToString();
		// Ten seconds fills the gauge: a timer of 5 gives an x scale of 0.5.
		timeGauge.localScale = new Vector3(timer/10, 1, 1);
	}

	void OnDisable() {
		isStarted = false;
		isTimeOvered = false;
		if (DataClass.Instance == null) return;
		gd = DataClass.Instance.gameData;
		gd.OnTimerChange.OnAction -= UpdateTimer;
	}

	void Update() {
		if (isStarted == false)
			return;

		if (Time.time > nextUpdateTime) {
			// Deducts the real time since the previous tick: with interval 0.1, due at 5.0 and run
			// at 5.03, it subtracts 0.13.
			gd.Timer -= (float)updateInterval + Time.time - nextUpdateTime;
			nextUpdateTime = Time.time + updateInterval;

			// Time-over goes to GameControl at most once per enable.
			if (isTimeOvered == false && gd.Timer == 0) {
				GameControl.Instance.PlayerTimeOverBattle();
				isTimeOvered = true;
			}
		}
	}
}
