// Stand-in for the engine: components, behaviours with coroutines, and the transform hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject go;
		public GameObject gameObject => go;
		public Transform transform => go?.transform;
		public string tag { get => go.tag; set => go.tag = value; }
		public override string name { get => go != null ? go.name : base.name; set { if (go != null) go.name = value; else base.name = value; } }
		public bool CompareTag(string t) => go.tag == t;
		public T GetComponent<T>() => go.GetComponent<T>();
		public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
		public void SendMessage(string method, object value = null, SendMessageOptions o = SendMessageOptions.RequireReceiver) => go.SendMessage(method, value, o);
	}

	public class Behaviour : Component
	{
		bool en = true;
		public bool enabled
		{
			get => en;
			set { if (en == value) return; en = value; if (this is MonoBehaviour mb) EngineHost.Sync(mb); }
		}
		internal void SetEnabledRaw(bool v) => en = v;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, live, started;

		public Coroutine StartCoroutine(IEnumerator routine) => EngineHost.StartRoutine(this, routine, null);
		public Coroutine StartCoroutine(string method, object value = null)
		{
			var m = EngineHost.FindMethod(GetType(), method, value, value != null);
			if (m == null) { Debug.LogError("Coroutine '" + method + "' couldn't be started!"); return null; }
			var e = EngineHost.Call(this, m, value, false) as IEnumerator;
			return e == null ? null : EngineHost.StartRoutine(this, e, method);
		}
		public void StopAllCoroutines() => StopWhere(c => true);
		void StopWhere(Func<Coroutine, bool> f) { foreach (var c in EngineHost.running.ToArray()) if (c.owner == this && f(c)) EngineHost.Stop(c); }
	}

	public class Transform : Component
	{
		internal Transform par;
		internal List<Transform> kids = new List<Transform>();
		Vector3 lp, le, ls = Vector3.one;

		internal void Take(Transform t)
		{
			lp = t.lp; le = t.le; ls = t.ls; par = t.par; kids = t.kids;
			foreach (var k in kids) k.par = this;
			if (par != null) par.kids[par.kids.IndexOf(t)] = this;
		}
		internal virtual void CopyFrom(Transform t) { lp = t.lp; le = t.le; ls = t.ls; }

		public Vector3 localPosition { get => lp; set => lp = value; }
		public Vector3 localScale { get => ls; set => ls = value; }
		public Vector3 localEulerAngles { get => le; set => le = value; }
		public Quaternion localRotation { get => Quaternion.Euler(le); set => le = value.eulerAngles; }
		public Vector3 lossyScale => par == null ? ls : Vector3.Scale(par.lossyScale, ls);
		// rotation is not applied to positions
		public Vector3 position
		{
			get => par == null ? lp : par.TransformPoint(lp);
			set => lp = par == null ? value : par.InverseTransformPoint(value);
		}
		/// <summary>
		/// With a parent at (10,0,0), scaled 2 and turned 90 degrees about y, local (1,0,0) maps to
		/// (12,0,0) here; Unity would give (10,0,-2).
		/// </summary>
		public Vector3 TransformPoint(Vector3 p) => position + Vector3.Scale(lossyScale, p);
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 s = lossyScale, d = p - position;
			return new Vector3(s.x == 0 ? 0 : d.x / s.x, s.y == 0 ? 0 : d.y / s.y, s.z == 0 ? 0 : d.z / s.z);
		}
		public Quaternion rotation
		{
			get => par == null ? localRotation : par.rotation * localRotation;
			set => localRotation = par == null ? value : Quaternion.Inverse(par.rotation) * value;
		}

		public Transform parent { get => par; set => SetParent(value, true); }
		public int childCount => kids.Count;
		public Transform GetChild(int i) => kids[i];
		public bool IsChildOf(Transform p) { for (var t = this; t != null; t = t.par) if (t == p) return true; return false; }
		public Transform Find(string path)
		{
			Transform t = this;
			foreach (var n in path.Split('/'))
			{
				t = t.kids.FirstOrDefault(k => k.name == n);
				if (t == null) return null;
			}
			return t;
		}

		public void SetParent(Transform p) => SetParent(p, true);
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p != null && p.IsChildOf(this)) { Debug.LogError("SetParent: a transform can't be its own ancestor"); return; }
			Vector3 wp = position, ws = lossyScale; Quaternion wr = rotation;
			par?.kids.Remove(this);
			par = p;
			p?.kids.Add(this);
			if (worldPositionStays)
			{
				position = wp; rotation = wr;
				Vector3 s = p == null ? Vector3.one : p.lossyScale;
				ls = new Vector3(s.x == 0 ? ws.x : ws.x / s.x, s.y == 0 ? ws.y : ws.y / s.y, s.z == 0 ? ws.z : ws.z / s.z);
			}
			EngineHost.Propagate(go);
		}
		public void SetSiblingIndex(int i)
		{
			// A root transform is left as it is here, while Unity reorders it among the scene's
			// root objects.
			if (par == null) return;
			par.kids.Remove(this);
			par.kids.Insert(Mathf.Clamp(i, 0, par.kids.Count), this);
		}
		public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta = new Vector2(100, 100), anchorMin = new Vector2(0.5f, 0.5f), anchorMax = new Vector2(0.5f, 0.5f), pivot = new Vector2(0.5f, 0.5f);
		/// <summary>
		/// Here anchoredPosition is just localPosition's x and y, ignoring anchors, pivot and the
		/// parent's size. In Unity the two agree only when the anchors sit at the parent's pivot.
		/// </summary>
		public Vector2 anchoredPosition { get => localPosition; set => localPosition = new Vector3(value.x, value.y, localPosition.z); }
		internal override void CopyFrom(Transform t)
		{
			base.CopyFrom(t);
			if (t is RectTransform r) { sizeDelta = r.sizeDelta; anchorMin = r.anchorMin; anchorMax = r.anchorMax; pivot = r.pivot; }
		}
	}
}
