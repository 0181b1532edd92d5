/*
 * Scales the object on all axes so its on-screen width becomes XMaxSize percent of the screen
 * width. It runs on Awake and, unless calulateStartOnly is set, on every physics step.
 */
using UnityEngine;

public class XScaleModifayer : MonoBehaviour {

	public bool scaleDownOnly = false;
	public bool calulateStartOnly = false;
	public float XMaxSize = 10;

	// Use this for initialization
	void Awake () {
		Calculate();	
	}

	void FixedUpdate () {
		if(!calulateStartOnly) {
			Calculate();
		}
	}

	public void Calculate() {
		Rect bounds = PreviewScreenUtil.getObjectBounds(gameObject);

		float val = UnityEngine.Screen.width / 100f * XMaxSize;

		// With scaleDownOnly set, an object already narrower than the target width keeps its size.
		if(bounds.width < val && scaleDownOnly) return;

		// For example, a 1000 px screen with XMaxSize 10 gives a 100 px target, and bounds 200 px
		// wide give a ratio of 0.5.
		float ratio = (val) / bounds.width;

		transform.localScale = transform.localScale * ratio;


	}
	
}
