// Stand-in for the UI plug-in's preview helpers (button, singleton, level loader, screen util).
using System;
using UnityEngine;
using UnionAssets.FLE;

/// A dispatcher button: OnClick sends "click" to its listeners.
public class DefaultPreviewButton : EventDispatcher
{
	protected virtual void OnClick()
	{
		dispatch("click");
	}
}

/// The scene's T, or a new object carrying one.
public class SA_Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	static T _instance;

	static SA_Singleton()
	{
		EngineHost.Cleared += () => _instance = null;
	}

	public static T instance {
		get {
			if (_instance == null) {
				_instance = FindObjectOfType<T>();
				if (_instance == null) _instance = new GameObject(typeof(T).Name).AddComponent<T>();
			}
			return _instance;
		}
	}
}

/// The engine's level load (no scenes here: it names the level and sends OnLevelWasLoaded).
public class SALevelLoader : MonoBehaviour
{
	public void LoadLevel(string levelName)
	{
		Application.LoadLevel(levelName);
	}
}

public static class PreviewScreenUtil
{
	/// Screen rect of the object's renderer bounds, seen by the main camera.
	public static Rect getObjectBounds(GameObject go)
	{
		Bounds b = go.GetComponent<Renderer>().bounds;
		Camera cam = Camera.main;
		Vector3 a = cam.WorldToScreenPoint(b.min);
		Vector3 c = cam.WorldToScreenPoint(b.max);
		return new Rect(Mathf.Min(a.x, c.x), Mathf.Min(a.y, c.y), Mathf.Abs(c.x - a.x), Mathf.Abs(c.y - a.y));
	}
}

public enum ScreenPosition
{
	UpperLeft, UpperMiddle, UpperRight,
	Left, Middle, Right,
	LowerLeft, LowerMiddle, LowerRight
}
