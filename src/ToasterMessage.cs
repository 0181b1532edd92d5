using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Toasts wait under storeAnchor; one at a time moves to displayAnchor for showTime seconds, is
/// destroyed, and the next follows.
/// </summary>
public class ToasterMessage : MonoBehaviour {

	public static ToasterMessage Instance;

	public Transform displayAnchor;
	public Transform storeAnchor;
	public float showTime = 1.5f;

	Queue<KeyValuePair<Transform, string>> queue = new Queue<KeyValuePair<Transform, string>>();
	bool showing;

	void Awake() {
		Instance = this;
	}

	void OnEnable() {
		showing = false;
		if (queue.Count > 0)
			StartCoroutine(ShowQueue());
	}

	void OnDisable() {
		showing = false;
	}

	/// <summary>
	/// Text toast from the "toastMsg" prefab (a Text inside); the sound plays when it is shown.
	/// </summary>
	public void SetSimpleMessage(string text, string sound) {
		if (GameObjectProvider.Instance == null)
			return;

		GameObject msgObj = GameObjectProvider.Instance.InstancePrefab("toastMsg", null, storeAnchor.gameObject);
		if (msgObj == null)
			return;

		Text msgText = msgObj.GetComponentInChildren<Text>();
		if (msgText != null)
			msgText.text = text;

		Enqueue(msgObj.transform, sound);
	}

	public void SetObject(Transform t) {
		Enqueue(t, string.Empty);
	}

	void Enqueue(Transform t, string sound) {
		if (t == null)
			return;

		t.SetParent(storeAnchor, false);
		queue.Enqueue(new KeyValuePair<Transform, string>(t, sound));

		if (!showing && gameObject.activeInHierarchy)
			StartCoroutine(ShowQueue());
	}

	IEnumerator ShowQueue() {
		showing = true;

		while (queue.Count > 0) {
			KeyValuePair<Transform, string> item = queue.Dequeue();
			Transform t = item.Key;
			if (t == null)
				continue;

			t.SetParent(displayAnchor, false);
			t.localPosition = Vector3.zero;
			if (!string.IsNullOrEmpty(item.Value))
				DCUtility.soundPopAtOrigin(item.Value);
			// A level-up panel plays its own sound once shown.
			t.gameObject.SendMessage("PopSound", SendMessageOptions.DontRequireReceiver);

			yield return new WaitForSeconds(showTime);

			if (t != null)
				Destroy(t.gameObject);
		}

		showing = false;
	}
}
