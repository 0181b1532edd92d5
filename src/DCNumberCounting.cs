using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A number text that counts from the shown value to a new Val over countTime seconds. Real time
/// is used so it also counts while the game is paused.
/// </summary>
public class DCNumberCounting : MonoBehaviour {

	public Text numText;
	public float countTime = 0.5f;

	int target;
	int from;
	int shown;
	float elapsed;
	bool counting;

	public int Val {
		get {
			return target;
		}
		set {
			target = value;
			from = shown;
			elapsed = 0;
			counting = true;
			if (countTime <= 0) {
				Show(target);
				counting = false;
			}
		}
	}

	void Update() {
		if (!counting)
			return;

		elapsed += Time.unscaledDeltaTime;
		if (elapsed >= countTime) {
			Show(target);
			counting = false;
		} else
			Show(Mathf.RoundToInt(Mathf.Lerp(from, target, elapsed / countTime)));
	}

	void Show(int num) {
		shown = num;
		if (numText != null)
			numText.text = num.ToString("N0");
	}
}
