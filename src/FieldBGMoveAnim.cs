/*
 * Scrolls two parallax layers. AnimBG adds an offset to the target and restarts a coroutine that
 * moves the shown position toward it. The back layer moves at 1/12 and the front at 1/3 of that
 * position, and each wraps at a fraction of its sprite width.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class FieldBGMoveAnim : MonoBehaviour
{
	public Transform bgAnchor;
	public Transform fwdAnchor;

	private float currentPos = 0;
	private float objectPos = 0;

	private float divBG;
	private float divFW;


	void OnEnable()
	{
		if(DataClass.Instance == null)
			return;
		// Any unfinished slide is dropped, because the target is reset to the shown position.
		objectPos = currentPos;
		StopAllCoroutines();

		Sprite bgSprite = bgAnchor.GetChild(0).GetComponent<SpriteRenderer>().sprite;
		Sprite fwdSprite = fwdAnchor.GetChild(0).GetComponent<SpriteRenderer>().sprite;

		// Wrap lengths, e.g. a 480-pixel back sprite gives 20 and a 480-pixel front sprite gives
		// 10.
		divBG = bgSprite.rect.width/24f;
		divFW = fwdSprite.rect.width/48f;
	}

	void UpdateBG(float pos)
	{
		bgAnchor.transform.localPosition = new Vector3(-(pos/12)%divBG,0,0);
		fwdAnchor.transform.localPosition = new Vector3(-(pos/3)%divFW,0,0);
	}

	public void AnimBG(float offset, float speed = 1)
	{
		objectPos += offset;
		StopAllCoroutines();
		StartCoroutine(MoveBG(speed));
	}

	IEnumerator MoveBG(float speed)
	{
		Vector3 fromPos = currentPos*Vector3.one;
		Vector3 toPos = objectPos*Vector3.one;
		float i = 0;

		while(i < 1)
		{
			i += Time.deltaTime * speed;
			// Kept at the shown position, so an interrupting slide starts from where this one stopped.
			currentPos = Vector3.Slerp(fromPos,toPos,i).x;
			UpdateBG(currentPos);
			yield return null;
		}

		currentPos = objectPos;
	}
}
