using UnityEngine;

/// <summary>
/// Base of the screens and dialogs the provider opens and closes: Startup hands over the argument,
/// Close either destroys the object (kill) or hides it for reuse (quit).
/// </summary>
public class DCAnimateClose : MonoBehaviour {

	public bool isQuit;
	public bool isKill;

	public virtual void Startup(object arg = null) {
		isQuit = false;
		isKill = false;
	}

	public void Close(bool kill) {
		if (kill) {
			isKill = true;
			Destroy(gameObject);
		} else {
			isQuit = true;
			gameObject.SetActive(false);
		}
	}
}
