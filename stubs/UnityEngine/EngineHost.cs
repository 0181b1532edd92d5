// Stand-in for the engine: the frame loop, engine messages, coroutines, copying and scene building for the host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
	/// <summary>
	/// Drives behaviours and coroutines one step per Frame call: Start, FixedUpdate, Update,
	/// coroutine steps, LateUpdate, end-of-frame coroutines and timed destroys run in that order,
	/// and the same class builds, copies and clears scene objects for the host.
	/// </summary>
	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction { internal readonly float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly Stack<IEnumerator> st = new Stack<IEnumerator>();
		internal MonoBehaviour owner;
		internal IEnumerator root;
		internal string method;
		internal bool done, eof;
		internal int frame;
		internal float until;
		internal Coroutine waitFor;
	}

	public static class EngineHost
	{
		internal static readonly List<GameObject> all = new List<GameObject>();
		internal static readonly List<Coroutine> running = new List<Coroutine>();
		internal static readonly List<(Object o, float t)> pending = new List<(Object, float)>();
		// exceptions thrown by engine-called game code; they are logged and the frame goes on unless ThrowErrors
		public static readonly List<Exception> Errors = new List<Exception>();
		public static bool ThrowErrors;
		public static event Action Cleared;

		public static void Frame(float step = 1f / 30f)
		{
			Time.frameCount++;
			Time.unscaledDeltaTime = step;
			Time.realtimeSinceStartup += step;
			Time.deltaTime = step * Time.timeScale;
			Time.time += Time.deltaTime;
			var bs = all.Where(g => g.activeInHierarchy).SelectMany(g => g.comps.OfType<MonoBehaviour>()).Where(b => b.live).ToArray();
			foreach (var b in bs) if (Alive(b) && !b.started) { b.started = true; Message(b, "Start"); }
			// FixedUpdate runs exactly once per Frame with the same step, whereas Unity runs it on
			// its own fixed timestep, zero or more times per frame.
			foreach (var b in bs) if (Alive(b) && b.started) Message(b, "FixedUpdate");
			foreach (var b in bs) if (Alive(b) && b.started) Message(b, "Update");
			foreach (var c in running.ToArray())
			{
				if (c.done || c.eof) continue;
				if (c.owner.destroyed || !c.owner.go.activeInHierarchy) { Stop(c); continue; }
				if (c.frame <= Time.frameCount && Time.time >= c.until && (c.waitFor == null || c.waitFor.done)) Step(c);
			}
			foreach (var b in bs) if (Alive(b) && b.started) Message(b, "LateUpdate");
			foreach (var c in running.Where(c => c.eof).ToArray()) if (!c.done) Step(c);
			while (pending.Any(p => p.t <= Time.time))
			{
				var now = pending.Where(p => p.t <= Time.time).Select(p => p.o).ToArray();
				pending.RemoveAll(p => p.t <= Time.time);
				foreach (var o in now) Kill(o);
			}
			Input.Reset();
		}

		static bool Alive(MonoBehaviour b) => b.live && !b.destroyed && !b.dying;

		public static T CreateSceneObject<T>(string name, Transform parent = null, bool active = true) where T : Component
		{
			var go = new GameObject(name) { active = false };
			if (parent != null) go.transform.SetParent(parent, false);
			var c = (T)go.AddComponent(typeof(T));
			Fill(c, 0);
			if (active) go.SetActive(true);
			return c;
		}

		public static T CreatePrefab<T>(string name) where T : Component
		{
			var go = new GameObject(name) { asset = true };
			var c = (T)go.AddComponent(typeof(T));
			Fill(c, 0);
			return c;
		}

		public static void Clear()
		{
			foreach (var g in all) { g.destroyed = true; foreach (var c in g.comps) c.destroyed = true; }
			foreach (var c in running) c.done = true;
			all.Clear(); running.Clear(); pending.Clear(); Errors.Clear(); Resources.cache.Clear();
			Time.Reset(); Input.Reset(); Application.Reset(); Screen.Reset();
			AudioSource.lastPlayed = null;
			Cleared?.Invoke();
		}

		// sends a message to every active scene object (as Localization and level loads do)
		public static void SendToAll(string message, object arg)
		{
			foreach (var g in all.Where(g => g.activeInHierarchy).ToArray()) Send(g, message, arg, arg != null);
		}

		#region messages
		static readonly Dictionary<(Type, string, Type, bool), MethodInfo> methods = new Dictionary<(Type, string, Type, bool), MethodInfo>();

		internal static MethodInfo FindMethod(Type t, string name, object arg, bool hasArg)
		{
			var key = (t, name, arg?.GetType(), hasArg);
			if (methods.TryGetValue(key, out var found)) return found;
			for (var x = t; found == null && x != null && x != typeof(MonoBehaviour); x = x.BaseType)
			{
				var ms = x.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(m => m.Name == name && !m.IsGenericMethod).ToArray();
				var none = ms.FirstOrDefault(m => m.GetParameters().Length == 0);
				var one = hasArg ? ms.FirstOrDefault(m => m.GetParameters().Length == 1 && Fits(arg, m.GetParameters()[0].ParameterType)) : null;
				found = arg != null ? one ?? none : none ?? one;
			}
			return methods[key] = found;
		}

		static bool Fits(object a, Type p) => a == null ? true : p.IsInstanceOfType(a) || (a is IConvertible && (p.IsPrimitive || p.IsEnum));

		static object Conv(object a, Type p)
		{
			if (a == null) return p.IsValueType ? Activator.CreateInstance(p) : null;
			if (p.IsInstanceOfType(a)) return a;
			return p.IsEnum ? Enum.ToObject(p, a) : Convert.ChangeType(a, p);
		}

		internal static object Call(MonoBehaviour b, MethodInfo m, object arg, bool startRoutine)
		{
			var ps = m.GetParameters();
			try
			{
				object r = m.Invoke(b, ps.Length == 0 ? null : new[] { Conv(arg, ps[0].ParameterType) });
				if (startRoutine && r is IEnumerator e) StartRoutine(b, e, m.Name);
				return r;
			}
			catch (Exception ex) { Report(ex is TargetInvocationException t && t.InnerException != null ? t.InnerException : ex); }
			return null;
		}

		internal static void Report(Exception ex)
		{
			Errors.Add(ex);
			Debug.LogException(ex);
			if (ThrowErrors) ExceptionDispatchInfo.Capture(ex).Throw();
		}

		internal static void Message(MonoBehaviour b, string name)
		{
			var m = FindMethod(b.GetType(), name, null, false);
			if (m != null) Call(b, m, null, true);
		}

		internal static bool Send(GameObject go, string name, object arg, bool hasArg)
		{
			bool any = false;
			if (!go.activeInHierarchy) return false;
			foreach (var c in go.comps.ToArray())
			{
				if (!(c is MonoBehaviour b) || b.destroyed) continue;
				var m = FindMethod(b.GetType(), name, arg, hasArg);
				if (m != null) { any = true; Call(b, m, arg, true); }
			}
			return any;
		}
		#endregion

		#region life cycle
		// brings a behaviour's Awake / OnEnable / OnDisable in line with its object's state
		internal static void Sync(MonoBehaviour b)
		{
			if (b.destroyed) return;
			bool act = !b.dying && b.go != null && b.go.activeInHierarchy;
			if (act && !b.awoken) { b.awoken = true; Message(b, "Awake"); act = !b.dying && b.go.activeInHierarchy; }
			bool want = act && b.enabled && !b.destroyed;
			if (want && !b.live) { b.live = true; Message(b, "OnEnable"); }
			else if (!want && b.live) { b.live = false; Message(b, "OnDisable"); }
			if (!act) foreach (var c in running.ToArray()) if (c.owner == b) Stop(c);
		}

		internal static void Propagate(GameObject g)
		{
			if (g == null) return;
			foreach (var c in g.comps.ToArray()) if (c is MonoBehaviour b) Sync(b);
			foreach (var k in g.transform.kids.ToArray()) Propagate(k.go);
		}

		internal static void Kill(Object o)
		{
			if (o.destroyed || o.dying) return;
			if (o is GameObject g)
			{
				var tree = g.GetComponentsInChildren<Transform>(true).Select(t => t.go).ToArray();
				foreach (var x in tree) x.dying = true;
				foreach (var x in tree) foreach (var c in x.comps.ToArray()) if (c is MonoBehaviour b) Sync(b);
				foreach (var x in tree) foreach (var c in x.comps.ToArray()) if (c is MonoBehaviour b && b.awoken) Message(b, "OnDestroy");
				g.transform.par?.kids.Remove(g.transform);
				g.transform.par = null;
				foreach (var x in tree) { all.Remove(x); x.destroyed = true; foreach (var c in x.comps) c.destroyed = true; }
			}
			else if (o is Component c)
			{
				// A Transform is silently left alone here; Unity refuses to destroy one too, but
				// logs an error.
				if (c is Transform) return;
				c.dying = true;
				if (c is MonoBehaviour b) { Sync(b); if (b.awoken) Message(b, "OnDestroy"); }
				c.go?.comps.Remove(c);
				c.destroyed = true;
			}
			else o.destroyed = true;
		}
		#endregion

		#region coroutines
		internal static Coroutine StartRoutine(MonoBehaviour b, IEnumerator e, string method)
		{
			if (e == null) return null;
			if (b.go == null || !b.go.activeInHierarchy) { Debug.LogError("Coroutine couldn't be started: '" + b.name + "' is inactive"); return null; }
			var c = new Coroutine { owner = b, root = e, method = method };
			c.st.Push(e);
			running.Add(c);
			Step(c);
			return c;
		}

		internal static void Stop(Coroutine c) { c.done = true; running.Remove(c); }

		static void Step(Coroutine c)
		{
			c.eof = false; c.waitFor = null; c.until = float.NegativeInfinity; c.frame = Time.frameCount + 1;
			while (!c.done)
			{
				var e = c.st.Peek();
				bool more;
				try { more = e.MoveNext(); }
				catch (Exception ex) { Stop(c); Report(ex); return; }
				if (c.done) return;
				if (!more) { c.st.Pop(); if (c.st.Count == 0) { Stop(c); return; } continue; }
				switch (e.Current)
				{
					case IEnumerator inner: c.st.Push(inner); continue;
					case WaitForSeconds w: c.until = Time.time + w.seconds; break;
					case WaitForEndOfFrame _: c.eof = true; break;
					case Coroutine w: c.waitFor = w; break;
				}
				return;
			}
		}
		#endregion

		#region copying and filling
		static readonly Dictionary<Type, FieldInfo[]> fields = new Dictionary<Type, FieldInfo[]>();

		static bool Ser(Type t) => t != typeof(object) && !typeof(Delegate).IsAssignableFrom(t) && (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.IsArray
			|| (t.IsGenericType ? t.GetGenericTypeDefinition() == typeof(List<>) : t.IsSerializable && !t.IsAbstract && !t.IsInterface));

		// serialized fields: public or [SerializeField], not static / readonly / [NonSerialized]; every field of engine types
		internal static FieldInfo[] Fields(Type t)
		{
			if (fields.TryGetValue(t, out var r)) return r;
			var list = new List<FieldInfo>();
			for (var x = t; x != null && x != typeof(MonoBehaviour) && x != typeof(Behaviour) && x != typeof(Component) && x != typeof(Object) && x != typeof(object); x = x.BaseType)
			{
				bool eng = x.Namespace?.StartsWith("UnityEngine") == true;
				foreach (var f in x.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsInitOnly && !f.IsNotSerialized && Ser(f.FieldType) && (eng || f.IsPublic || f.IsDefined(typeof(SerializeField)))) list.Add(f);
			}
			return fields[t] = list.ToArray();
		}

		internal static Object Clone(Object o, Transform parent, bool worldStays, (Vector3 p, Quaternion r)? pose)
		{
			if (o == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = o as GameObject ?? (o as Component)?.go;
			if (src == null)
			{
				// An object with no GameObject gets a shallow MemberwiseClone of every field,
				// private and non-serialized ones included, whereas Unity's Instantiate copies
				// only its serialized data.
				var m = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(o, null);
				m.name = o.name + "(Clone)";
				return m;
			}
			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			var copy = CopyTree(src, null, map);
			foreach (var kv in map.ToArray())
				if (kv.Key is Component from && !(from is Transform))
					foreach (var f in Fields(from.GetType())) f.SetValue(kv.Value, Remap(f.GetValue(from), map, 0));
			copy.name = src.name + "(Clone)";
			if (parent != null) copy.transform.SetParent(parent, false);
			if (pose is (Vector3 p, Quaternion r)) { copy.transform.position = p; copy.transform.rotation = r; }
			else if (parent == null || worldStays) { copy.transform.position = src.transform.position; copy.transform.rotation = src.transform.rotation; }
			copy.active = src.active;
			Propagate(copy);
			return map[o];
		}

		static GameObject CopyTree(GameObject s, Transform parent, Dictionary<Object, Object> map)
		{
			var g = new GameObject(s.name) { tag = s.tag, layer = s.layer, active = parent != null && s.active };
			if (parent != null) { g.transform.par = parent; parent.kids.Add(g.transform); }
			if (s.transform is RectTransform) g.UseRect();
			g.transform.CopyFrom(s.transform);
			map[s] = g;
			map[s.transform] = g.transform;
			foreach (var c in s.comps.ToArray())
			{
				if (c is Transform || c.destroyed) continue;
				var n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.go = g;
				g.comps.Add(n);
				if (c is Behaviour b) ((Behaviour)n).SetEnabledRaw(b.enabled);
				map[c] = n;
			}
			foreach (var k in s.transform.kids.ToArray()) CopyTree(k.go, g.transform, map);
			return g;
		}

		static object Remap(object v, Dictionary<Object, Object> map, int depth)
		{
			switch (v)
			{
				case null: return null;
				case Object o: return map.TryGetValue(o, out var n) ? n : o;
				case string _: return v;
				case Array a:
					var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
					for (int i = 0; i < a.Length; i++) arr.SetValue(Remap(a.GetValue(i), map, depth), i);
					return arr;
				case IList l when v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>):
					var nl = (IList)Activator.CreateInstance(v.GetType());
					foreach (var x in l) nl.Add(Remap(x, map, depth));
					return nl;
			}
			Type t = v.GetType();
			if (t.IsValueType || !Ser(t) || depth > 6) return v;
			object c = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
			foreach (var f in Fields(t)) f.SetValue(c, Remap(f.GetValue(v), map, depth + 1));
			return c;
		}

		static readonly Dictionary<Type, Type> concrete = new Dictionary<Type, Type>
		{
			{ typeof(Renderer), typeof(SpriteRenderer) }, { typeof(Collider), typeof(BoxCollider) }, { typeof(Collider2D), typeof(BoxCollider2D) },
			{ typeof(UI.Graphic), typeof(UI.Image) }, { typeof(UI.MaskableGraphic), typeof(UI.Image) }, { typeof(UI.Selectable), typeof(UI.Button) },
		};

		// gives every unset serialized Component / GameObject field a new child carrying it, as a scene would
		// fills unset serialized reference fields with new children, as a scene file would hold them
		public static void Fill(Component c, int depth = 0)
		{
			if (depth >= 4) return;
			foreach (var f in Fields(c.GetType()))
			{
				Type t = f.FieldType;
				if (f.DeclaringType.Namespace?.StartsWith("UnityEngine") == true || f.IsDefined(typeof(HideInInspector))) continue;
				if (t != typeof(GameObject) && !typeof(Component).IsAssignableFrom(t)) continue;
				if ((f.GetValue(c) as Object) != null) continue;
				if (concrete.TryGetValue(t, out var ct)) t = ct;
				if (t.IsAbstract || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)) continue;
				var child = new GameObject(f.Name);
				child.transform.SetParent(c.transform, false);
				if (t == typeof(GameObject)) { f.SetValue(c, child); continue; }
				var v = child.AddComponent(t);
				f.SetValue(c, v);
				if (!(v is Transform)) Fill(v, depth + 1);
			}
		}
		#endregion
	}
}
