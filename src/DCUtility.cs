using System;
using System.Globalization;
using UnityEngine;
using LitJson;

/// <summary>
/// Small shared helpers: named sounds from Resources/Sound, short number text, deep copies and
/// random points in colliders.
/// </summary>
public static class DCUtility {

	#region sound
	static AudioClip LoadSound(string name) {
		if (string.IsNullOrEmpty(name))
			return null;
		return Resources.Load<AudioClip>("Sound/" + name);
	}

	public static void soundPop(GameObject obj, string name) {
		soundPop(obj, name, false);
	}

	/// <summary>
	/// Plays the sound through the object's own AudioSource (added when missing); randomPitch
	/// varies the pitch a little.
	/// </summary>
	public static void soundPop(GameObject obj, string name, bool randomPitch) {
		if (obj == null) {
			soundPopAtOrigin(name, randomPitch);
			return;
		}

		AudioClip clip = LoadSound(name);
		if (clip == null)
			return;

		AudioSource source = obj.GetComponent<AudioSource>();
		if (source == null)
			source = obj.AddComponent<AudioSource>();

		source.clip = clip;
		source.pitch = randomPitch ? UnityEngine.Random.Range(0.9f, 1.1f) : 1f;
		source.Play();
	}

	public static void soundPopAtOrigin(string name) {
		soundPopAtOrigin(name, 1f);
	}

	public static void soundPopAtOrigin(string name, bool randomPitch) {
		soundPopAtOrigin(name, randomPitch ? UnityEngine.Random.Range(0.9f, 1.1f) : 1f);
	}

	public static void soundPopAtOrigin(string name, float pitch) {
		AudioClip clip = LoadSound(name);
		if (clip == null)
			return;

		if (pitch == 1f) {
			AudioSource.PlayClipAtPoint(clip, Vector3.zero, 1f);
			return;
		}

		// PlayClipAtPoint has no pitch, so a pitched sound gets its own short-lived source.
		GameObject obj = new GameObject("sound_" + name);
		AudioSource source = obj.AddComponent<AudioSource>();
		source.clip = clip;
		source.pitch = pitch;
		source.Play();
		UnityEngine.Object.Destroy(obj, clip.length / pitch + 0.1f);
	}
	#endregion

	#region number
	static readonly string[] units = { "", "K", "M", "B" };

	/// <summary>
	/// Short form with a unit: 12345 gives "12.3K", 1234567 "1.2M" (cut, not rounded);
	/// withDecimal false drops the decimal ("12K"). Values under 1000 stay as they are.
	/// </summary>
	public static string intToSimple(int n, bool withDecimal = true) {
		long abs = Math.Abs((long)n);
		int unit = 0;
		long div = 1;
		while (unit < units.Length - 1 && abs >= div * 1000) {
			div *= 1000;
			unit++;
		}

		if (unit == 0)
			return n.ToString();

		double val = withDecimal ? Math.Floor(abs * 10.0 / div) / 10.0 : Math.Floor((double)abs / div);
		return (n < 0 ? "-" : "") + val.ToString("0.#", CultureInfo.InvariantCulture) + units[unit];
	}
	#endregion

	#region object
	/// <summary>
	/// Copy through LitJson text; the importers and exporters DataClass registers handle the
	/// obscured types.
	/// </summary>
	public static T DeepCopy<T>(T obj) {
		return JsonMapper.ToObject<T>(JsonMapper.ToJson(obj));
	}

	/// <summary>
	/// A random point inside the collider's bounds (at its z), or the origin when it is null.
	/// </summary>
	public static Vector3 getRandomPosFromCollider(BoxCollider2D col) {
		if (col == null)
			return Vector3.zero;

		Bounds b = col.bounds;
		return new Vector3(UnityEngine.Random.Range(b.min.x, b.max.x), UnityEngine.Random.Range(b.min.y, b.max.y), col.transform.position.z);
	}
	#endregion

	#region timer
	/// <summary>
	/// timeUp once now has reached the saved OADate time, else running.
	/// </summary>
	public static TimerState GetTimerState(double nextTime) {
		return DateTime.Now.ToOADate() >= nextTime ? TimerState.timeUp : TimerState.running;
	}
	#endregion
}
