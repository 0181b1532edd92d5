// Stand-in for the anti-cheat plug-in's encrypted preferences store.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using LitJson;
using UnityEngine;

namespace CodeStage.AntiCheat.Storage
{
	/// Strings kept in <persistentDataPath>/prefs.json; keys and values stored encoded.
	public static class ObscuredPrefs
	{
		const string codeKey = "prefs-stand-in";
		static Dictionary<string, string> store;
		static string loadedFrom;

		static ObscuredPrefs()
		{
			EngineHost.Cleared += () => { store = null; loadedFrom = null; };
		}

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "prefs.json"); } }

		static string Encode(string s)
		{
			byte[] b = Encoding.UTF8.GetBytes(s);
			for (int i = 0; i < b.Length; i++) b[i] ^= (byte)codeKey[i % codeKey.Length];
			return Convert.ToBase64String(b);
		}

		static string Decode(string s)
		{
			byte[] b = Convert.FromBase64String(s);
			for (int i = 0; i < b.Length; i++) b[i] ^= (byte)codeKey[i % codeKey.Length];
			return Encoding.UTF8.GetString(b);
		}

		static Dictionary<string, string> Store
		{
			get
			{
				string path = FilePath;
				if (store == null || loadedFrom != path) {
					store = new Dictionary<string, string>();
					loadedFrom = path;
					if (File.Exists(path)) {
						JsonData data = JsonMapper.ToObject(File.ReadAllText(path));
						foreach (string k in data.Keys)
							store[Decode(k)] = Decode((string)data[k]);
					}
				}
				return store;
			}
		}

		public static void SetString(string key, string value)
		{
			// Each set writes the whole file at once here, while the plug-in leaves the value in
			// PlayerPrefs until they are saved.
			Store[key] = value ?? "";
			Save();
		}

		public static string GetString(string key, string defaultValue = "")
		{
			string v;
			return Store.TryGetValue(key, out v) ? v : defaultValue;
		}

		public static bool HasKey(string key) { return Store.ContainsKey(key); }

		public static void Save()
		{
			JsonData data = new JsonData();
			data.SetJsonType(JsonType.Object);
			foreach (KeyValuePair<string, string> kv in Store)
				data[Encode(kv.Key)] = Encode(kv.Value);
			Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
			File.WriteAllText(FilePath, data.ToJson());
		}
	}
}
