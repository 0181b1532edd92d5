// Stand-in for the engine: camera, sprites, renderers, colliders, animator and curves.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public bool orthographic { get; set; } = true;
		public float orthographicSize { get; set; } = 5;
		public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));
		// orthographic: the screen centre is the camera position, orthographicSize is half the world height
		float Unit => Screen.height / (2 * orthographicSize);
		/// <summary>
		/// This always maps as an unrotated orthographic camera, whatever orthographic says, while
		/// Unity projects through the camera's real rotation and projection, perspective included.
		/// </summary>
		public Vector3 ScreenToWorldPoint(Vector3 s)
		{
			Vector3 c = transform.position;
			return new Vector3(c.x + (s.x - Screen.width / 2f) / Unit, c.y + (s.y - Screen.height / 2f) / Unit, c.z + s.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 w)
		{
			Vector3 c = transform.position;
			return new Vector3(Screen.width / 2f + (w.x - c.x) * Unit, Screen.height / 2f + (w.y - c.y) * Unit, w.z - c.z);
		}
	}

	public class Sprite : Object
	{
		public Rect rect { get; set; } = new Rect(0, 0, 100, 100);
		public float pixelsPerUnit { get; set; } = 100;
		public Bounds bounds => new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0));
	}

	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;
		public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
		public override Bounds bounds
		{
			get
			{
				if (sprite == null) return base.bounds;
				// The box ignores rotation and the sprite's pivot and is centred on the position,
				// while Unity's bounds enclose the drawn sprite around its pivot.
				Vector3 s = Vector3.Scale(sprite.bounds.size, transform.lossyScale);
				return new Bounds(transform.position, new Vector3(Math.Abs(s.x), Math.Abs(s.y), 0));
			}
		}
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class BoxCollider : Collider
	{
		internal static Bounds Box(Transform t, Vector3 c, Vector3 s)
		{
			Vector3 l = t.lossyScale, z = Vector3.Scale(s, l);
			return new Bounds(t.position + Vector3.Scale(c, l), new Vector3(Math.Abs(z.x), Math.Abs(z.y), Math.Abs(z.z)));
		}
	}

	public class Collider2D : Behaviour
	{
		public Vector2 offset { get; set; }
		public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size { get; set; } = Vector2.one;
		public override Bounds bounds => BoxCollider.Box(transform, offset, size);
	}

	public struct AnimatorStateInfo
	{
		internal string state;
		public bool IsName(string n) => n == state || n.EndsWith("." + state);
	}

	public class Animator : Behaviour
	{
		List<(string from, string trigger, string to)> transitions = new List<(string, string, string)>();
		[NonSerialized] HashSet<string> triggers = new HashSet<string>();
		public string CurrentState { get; set; } = "";
		// host side: the controller asset's trigger transitions ("Any State" or "*" as from matches every state)
		public void AddTransition(string fromState, string trigger, string toState) => transitions.Add((fromState, trigger, toState));
		public void Play(string state, int layer = -1, float normalizedTime = float.NegativeInfinity) { CurrentState = state; Fire(); }
		/// <summary>
		/// Play and SetTrigger take matching transitions at once, while Unity applies them during
		/// the animator's next update.
		/// </summary>
		public void SetTrigger(string name) { triggers.Add(name); Fire(); }
		void Fire()
		{
			for (int guard = 0; guard < 16; guard++)
			{
				var t = transitions.FirstOrDefault(x => triggers.Contains(x.trigger) && (x.from == CurrentState || x.from == "Any State" || x.from == "*"));
				if (t.trigger == null) return;
				triggers.Remove(t.trigger);
				CurrentState = t.to;
			}
		}
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) => new AnimatorStateInfo { state = CurrentState };
	}

	[Serializable]
	public struct Keyframe
	{
		public float time, value;
		public Keyframe(float time, float value) { this.time = time; this.value = value; }
	}

	[Serializable]
	public class AnimationCurve
	{
		Keyframe[] k = new Keyframe[0];
		public AnimationCurve() { }
		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
		public Keyframe[] keys { set => k = (value ?? new Keyframe[0]).OrderBy(x => x.time).ToArray(); }
		// linear between keys, clamped outside them, 0 without keys
		public float Evaluate(float t)
		{
			// Unity interpolates with each key's tangents, so its values between keys can differ
			// from this straight line.
			if (k.Length == 0) return 0;
			if (t <= k[0].time) return k[0].value;
			for (int i = 1; i < k.Length; i++)
				if (t <= k[i].time)
				{
					float d = k[i].time - k[i - 1].time;
					return d <= 0 ? k[i].value : k[i - 1].value + (k[i].value - k[i - 1].value) * (t - k[i - 1].time) / d;
				}
			return k[k.Length - 1].value;
		}
	}
}
