/*
 * A back button that persists across scenes and returns to the first scene it appeared in.
 */
using UnityEngine;

public class SA_BackButton : DefaultPreviewButton {

	public static string firstLevel = string.Empty;
     
	// Use this for initialization
	void Start () {

		// The first instance records its scene name and survives scene loads; any later instance
		// is destroyed, so only one button remains.
		if(SA_BackButton.firstLevel != string.Empty) {
			Destroy(gameObject);
		} else {
			DontDestroyOnLoad(gameObject);
			if(SA_BackButton.firstLevel == string.Empty) {
				SA_BackButton.firstLevel = Application.loadedLevelName;
			}
		}
	}

	void FixedUpdate () {
		// Checked every physics step: the button is hidden and unclickable while the first scene
		// is loaded, and shown in every other scene.
		if(Application.loadedLevelName.Equals(SA_BackButton.firstLevel)) {
			GetComponent<Renderer>().enabled = false;
			GetComponent<Collider>().enabled = false;
		} else {
			GetComponent<Renderer>().enabled = true;
			GetComponent<Collider>().enabled = true;
		}
	}

	protected override void OnClick() {
		base.OnClick();
		GoBack();
	}

	private void GoBack() {
		SA_Singleton<SALevelLoader>.instance.LoadLevel(SA_BackButton.firstLevel);
	}
}
