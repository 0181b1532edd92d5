using System;
using UnityEngine;

[Serializable]
public class RangeCurve {
	public AnimationCurve min, max;

	/// <summary>
	/// A random value between the two curves at x.
	/// </summary>
	public float RangeEvaluate(float x) {
		return UnityEngine.Random.Range(min.Evaluate(x), max.Evaluate(x));
	}
}
