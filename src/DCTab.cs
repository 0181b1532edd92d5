using UnityEngine;

public class DCTab : MonoBehaviour {

	public GameObject[] tabs;

	/// <summary>
	/// Shows tab index only; an index outside the array hides them all.
	/// </summary>
	public void TabSelect(int index) {
		for (int i = 0; i < tabs.Length; i++)
			tabs[i].SetActive(i == index);
	}
}
