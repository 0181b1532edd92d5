// Stand-in for the engine: the base object (destroyed objects compare equal to null), Destroy, Instantiate, Find.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		static int nextId;
		readonly int id = ++nextId;
		string objName = "";
		internal bool destroyed, dying;

		/// <summary>
		/// Reading or setting name on a destroyed object still works in this stub, whereas Unity
		/// throws for an object that has been destroyed.
		/// </summary>
		public virtual string name { get => objName; set => objName = value; }
		public override string ToString() => name + " (" + GetType().FullName + ")";
		public override bool Equals(object o) => o is Object ob ? this == ob : o == null && destroyed;
		public override int GetHashCode() => id;

		static bool IsNull(Object o) => o is null || o.destroyed;
		public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !IsNull(o);

		public static void Destroy(Object o, float t = 0) { if (!IsNull(o)) EngineHost.pending.Add((o, Time.time + t)); }
		public static void DontDestroyOnLoad(Object o) { } // one scene only: nothing is unloaded

		public static T Instantiate<T>(T original) where T : Object => (T)EngineHost.Clone(original, null, false, null);
		public static T Instantiate<T>(T original, Vector3 pos, Quaternion rot, Transform parent) where T : Object => (T)EngineHost.Clone(original, parent, true, (pos, rot));

		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
		public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
		public static Object FindObjectOfType(Type t) => Found(t).FirstOrDefault();
		public static Object[] FindObjectsOfType(Type t) => Found(t).ToArray();
		static IEnumerable<Object> Found(Type t)
		{
			foreach (var go in EngineHost.all.ToArray())
			{
				if (!go.activeInHierarchy) continue;
				if (t.IsInstanceOfType(go)) yield return go;
				foreach (var c in go.comps.ToArray()) if (t.IsInstanceOfType(c) && !c.destroyed) yield return c;
			}
		}
	}
}
