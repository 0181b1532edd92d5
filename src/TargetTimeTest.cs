using UnityEngine;

/// <summary>
/// Debug counter: how often each party slot was chosen as a mob's target.
/// </summary>
public class TargetTimeTest : MonoBehaviour {

	public static int[] targetHit = new int[5];
}
