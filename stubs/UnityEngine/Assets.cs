// Stand-in for the engine: text and audio assets, Resources.Load from the Resources folder beside the program.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public TextAsset(string text) { this.text = text; }
		public string text { get; }
	}

	public class AudioClip : Object
	{
		public float length { get; set; } = 1;
	}

	public class AudioSource : Behaviour
	{
		// host side: the name of the last clip played by any source
		public static string lastPlayed;
		public AudioClip clip { get; set; }
		public float pitch { get; set; } = 1;
		public void Play() { if (clip != null) lastPlayed = clip.name; }
		public static void PlayClipAtPoint(AudioClip c, Vector3 position, float volume = 1) { if (c != null) lastPlayed = c.name; }
	}

	public static class Resources
	{
		internal static readonly Dictionary<(string, Type), Object> cache = new Dictionary<(string, Type), Object>();
		public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
		public static Object Load(string path, Type t)
		{
			foreach (var kv in cache) if (kv.Key.Item1 == path && t.IsAssignableFrom(kv.Key.Item2) && kv.Value) return kv.Value;
			string last = path.Substring(path.LastIndexOf('/') + 1);
			Object o = null;
			// Sprites and audio clips are made for any path here and are never null, while Unity
			// returns null when no such asset is in a Resources folder.
			if (t == typeof(Sprite)) o = new Sprite { name = path };
			else if (t == typeof(AudioClip)) o = new AudioClip { name = last };
			else if (t.IsAssignableFrom(typeof(TextAsset)))
			{
				string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
				string f = Directory.Exists(dir) ? Directory.GetFiles(dir, last + ".*").OrderBy(x => x).FirstOrDefault() : null;
				if (f != null) o = new TextAsset(File.ReadAllText(f)) { name = last };
			}
			if (o != null) cache[(path, o.GetType())] = o;
			return o;
		}
	}
}
