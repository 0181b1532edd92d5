/*
 * Finds prefabs and scene objects by name in two inspector arrays, and opens or closes them. A
 * prefab copy keeps its name, goes under an anchor (found by tag) or a given parent, and is
 * optionally placed. It then has Startup called with arg when it carries a DCAnimateClose. Closing
 * always prefers DCAnimateClose.Close: Kill passes true, Quit passes false. An object without that
 * component is destroyed or deactivated instead.
 */
using UnityEngine;

/// <summary>
/// Prefabs and scene objects by name, as the scene lays them out; opens and closes them.
/// </summary>
public class GameObjectProvider : MonoBehaviour {

	public static GameObjectProvider Instance;

	public GameObject[] prefabs;
	public GameObject[] objects;

	void Awake() {
		Instance = this;
	}

	#region lookup
	/// <summary>
	/// Null entries are skipped and the first exact name match wins; a null list or no match gives
	/// null.
	/// </summary>
	static GameObject FindByName(GameObject[] list, string name) {
		if (list == null)
			return null;

		for (int i = 0; i < list.Length; i++) {
			if (list[i] != null && list[i].name == name)
				return list[i];
		}
		return null;
	}

	public GameObject GetObject(string name) {
		return FindByName(objects, name);
	}

	public GameObject GetPrefabObject(string name) {
		return FindByName(prefabs, name);
	}
	#endregion

	#region instance
	public GameObject InstancePrefab(string name, object arg, string anchorTag) {
		// Unplaced copies keep the prefab's own local position and rotation under the anchor.
		return InstancePrefab(name, arg, FindAnchor(anchorTag), false, Vector3.zero, Quaternion.identity);
	}

	public GameObject InstancePrefab(string name, Vector3 pos, Quaternion rot, object arg, string anchorTag) {
		return InstancePrefab(name, arg, FindAnchor(anchorTag), true, pos, rot);
	}

	public GameObject InstancePrefab(string name, object arg, GameObject parent) {
		return InstancePrefab(name, arg, parent, false, Vector3.zero, Quaternion.identity);
	}

	static GameObject FindAnchor(string anchorTag) {
		// An empty tag means no parent, so the copy stays at the scene root.
		if (string.IsNullOrEmpty(anchorTag))
			return null;
		return GameObject.FindGameObjectWithTag(anchorTag);
	}

	GameObject InstancePrefab(string name, object arg, GameObject parent, bool placed, Vector3 pos, Quaternion rot) {
		GameObject prefab = GetPrefabObject(name);
		if (prefab == null)
			return null;

		GameObject copy = Instantiate(prefab);
		// The copy keeps the prefab's name so lookups by name (e.g. the back key) still work.
		copy.name = prefab.name;
		if (parent != null)
			copy.transform.SetParent(parent.transform, false);
		if (placed) {
			copy.transform.localPosition = pos;
			// The position is local to the parent, but the rotation is set in world space.
			copy.transform.rotation = rot;
		}

		// Startup runs after parenting and placing, so it sees the final place.
		DCAnimateClose dc = copy.GetComponent<DCAnimateClose>();
		if (dc != null)
			dc.Startup(arg);

		return copy;
	}

	public void StartupObject(string name, object arg = null) {
		GameObject obj = GetObject(name);
		if (obj == null)
			return;

		obj.SetActive(true);

		DCAnimateClose dc = obj.GetComponent<DCAnimateClose>();
		if (dc != null)
			dc.Startup(arg);
	}
	#endregion

	#region close
	public void KillObject(GameObject obj) {
		if (obj == null)
			return;

		DCAnimateClose dc = obj.GetComponent<DCAnimateClose>();
		if (dc != null)
			dc.Close(true);
		else
			Destroy(obj);
	}

	public void QuitObject(GameObject obj) {
		if (obj == null)
			return;

		DCAnimateClose dc = obj.GetComponent<DCAnimateClose>();
		if (dc != null)
			dc.Close(false);
		else
			obj.SetActive(false);
	}

	public void QuitObject(string name) {
		QuitObject(GetObject(name));
	}
	#endregion
}
