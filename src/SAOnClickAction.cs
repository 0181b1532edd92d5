/*
 * On Awake, hooks the subclass's OnClick to a DefaultPreviewButton on the same object, if there is
 * one.
 */
using UnityEngine;

public abstract class SAOnClickAction : MonoBehaviour {

	protected abstract void OnClick();

	private void Awake() 
	{
		DefaultPreviewButton Preview =  GetComponent<DefaultPreviewButton>();
		if(Preview != null) {
			Preview.addEventListener("click", OnClick);
		} 
	}
}
