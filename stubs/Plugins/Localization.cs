// Stand-in for the UI kit's localization: Resources/Localization.csv (KEY, then one column a language).
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class Localization
{
	static string _language = "english";
	static Dictionary<string, string> texts;

	static Localization()
	{
		EngineHost.Cleared += () => { _language = "english"; texts = null; };
	}

	/// Setting it loads that column and sends OnLocalize to every active object.
	public static string language {
		get { return _language; }
		set {
			_language = value;
			texts = Load(value);
			foreach (GameObject go in Object.FindObjectsOfType<GameObject>())
				go.SendMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
		}
	}

	/// The current language's text; the key itself when missing or empty.
	public static string Get(string key)
	{
		if (texts == null) texts = Load(_language);
		string v;
		return key != null && texts.TryGetValue(key, out v) && !string.IsNullOrEmpty(v) ? v : key;
	}

	static Dictionary<string, string> Load(string lang)
	{
		Dictionary<string, string> d = new Dictionary<string, string>();
		TextAsset asset = Resources.Load<TextAsset>("Localization");
		if (asset == null) return d;
		List<List<string>> rows = ParseCsv(asset.text);
		if (rows.Count == 0) return d;
		int col = rows[0].FindIndex(h => h.Trim() == lang);
		if (col < 1) return d;
		for (int i = 1; i < rows.Count; i++)
			if (rows[i].Count > col && rows[i][0].Length > 0) d[rows[i][0]] = rows[i][col];
		return d;
	}

	/// Fields may be double-quoted ("" inside quotes is one "), holding commas or line breaks.
	static List<List<string>> ParseCsv(string text)
	{
		List<List<string>> rows = new List<List<string>>();
		List<string> row = new List<string>();
		StringBuilder field = new StringBuilder();
		bool quoted = false, any = false;
		for (int i = 0; i < text.Length; i++) {
			char c = text[i];
			if (quoted) {
				if (c != '"') field.Append(c);
				else if (i + 1 < text.Length && text[i + 1] == '"') { field.Append('"'); i++; }
				else quoted = false;
			} else if (c == '"') {
				quoted = any = true;
			} else if (c == ',') {
				row.Add(field.ToString()); field.Clear(); any = true;
			} else if (c == '\n' || c == '\r') {
				if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n') i++;
				if (any || field.Length > 0) { row.Add(field.ToString()); rows.Add(row); }
				row = new List<string>(); field.Clear(); any = false;
			} else {
				field.Append(c);
			}
		}
		if (any || field.Length > 0) { row.Add(field.ToString()); rows.Add(row); }
		return rows;
	}
}
