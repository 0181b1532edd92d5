using UnityEngine;

/// <summary>
/// A gauge whose x scale eases toward Val (0..1 is empty..full), in real time.
/// </summary>
public class DCGaugeLerpScaleAnim : MonoBehaviour {

	public float lerpSpeed = 5f;

	float target;

	public float Val {
		get {
			return target;
		}
		set {
			target = value;
		}
	}

	void Update() {
		Vector3 scale = transform.localScale;
		if (scale.x == target)
			return;

		scale.x = Mathf.Lerp(scale.x, target, Mathf.Clamp01(lerpSpeed * Time.unscaledDeltaTime));
		// Snaps the last bit so the gauge settles exactly on the value.
		if (Mathf.Abs(scale.x - target) < 0.001f)
			scale.x = target;
		transform.localScale = scale;
	}
}
