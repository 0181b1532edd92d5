// Stand-in for the engine: the scene object holding components, its activation, messages and lookups.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Holds a Transform and a list of components, and registers itself with EngineHost when
	/// created; activeInHierarchy is worked out up the parent chain, with assets never active at
	/// the root, and activation changes and added behaviours go through EngineHost so their engine
	/// messages fire.
	/// </summary>
	public sealed class GameObject : Object
	{
		internal readonly List<Component> comps = new List<Component>();
		internal bool active = true, asset;
		public Transform transform { get; internal set; }
		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			transform = new Transform { go = this };
			comps.Add(transform);
			EngineHost.all.Add(this);
			foreach (var t in components) AddComponent(t);
		}

		public bool activeSelf => active;
		public bool activeInHierarchy => active && !dying && !destroyed && (transform.parent == null ? !asset : transform.parent.gameObject.activeInHierarchy);

		public void SetActive(bool v)
		{
			if (active == v || dying || destroyed) return;
			active = v;
			EngineHost.Propagate(this);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type t)
		{
			if (t == typeof(Transform)) return transform;
			if (t == typeof(RectTransform)) { UseRect(); return transform; }
			foreach (RequireComponent r in t.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (var rt in r.types) if (rt != null && GetComponent(rt) == null) AddComponent(rt);
			var c = (Component)Activator.CreateInstance(t, true);
			c.go = this;
			comps.Add(c);
			if (c is MonoBehaviour mb) EngineHost.Sync(mb);
			return c;
		}

		internal void UseRect()
		{
			Transform t = transform;
			if (t is RectTransform) return;
			var r = new RectTransform { go = this };
			r.Take(t);
			comps[comps.IndexOf(t)] = r;
			transform = r;
			t.destroyed = true;
		}

		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		public Component GetComponent(Type t) => comps.FirstOrDefault(c => t.IsInstanceOfType(c) && !c.destroyed);
		public T[] GetComponents<T>() => comps.Where(c => c is T && !c.destroyed).Cast<T>().ToArray();
		public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var list = new List<T>();
			Collect(transform, includeInactive, list);
			return list.ToArray();
		}
		static void Collect<T>(Transform t, bool inactive, List<T> list)
		{
			if (!inactive && !t.gameObject.activeInHierarchy) return;
			list.AddRange(t.gameObject.GetComponents<T>());
			foreach (var k in t.kids.ToArray()) Collect(k, inactive, list);
		}

		public void SendMessage(string method, object value = null, SendMessageOptions o = SendMessageOptions.RequireReceiver) => Send(method, value, true, o);
		public void SendMessage(string method, SendMessageOptions o) => Send(method, null, false, o);
		void Send(string method, object value, bool hasArg, SendMessageOptions o)
		{
			if (!EngineHost.Send(this, method, value, hasArg) && o == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + method + " has no receiver!");
		}

		static IEnumerable<GameObject> Live => EngineHost.all.Where(g => g.activeInHierarchy).ToArray();
		public static GameObject Find(string name)
		{
			string[] p = name.TrimStart('/').Split(new[] { '/' }, 2);
			foreach (var g in Live)
			{
				if (g.name != p[0]) continue;
				Transform t = p.Length > 1 ? g.transform.Find(p[1]) : g.transform;
				if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
			}
			return null;
		}
		/// <summary>
		/// Any tag string is compared here and an unmatched one gives null, unlike Unity, which
		/// throws for a tag that is not defined.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag) => Live.FirstOrDefault(g => g.tag == tag);
	}
}
