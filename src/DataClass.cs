/*
 * Loads and holds the game's data, after teaching LitJson how to read and write its types. The
 * static constructor registers every importer and exporter before any JSON is touched. Awake then
 * sets Instance, fills the static original dictionaries from the Resources data files, and loads
 * or creates the saved user data. That order matters: a new user's starting gold is read from
 * appData. It finishes with a fresh, unsaved gameData. SaveUserData writes userData back as one
 * JSON string under the same ObscuredPrefs key that LoadUserData reads.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using LitJson;
using CodeStage.AntiCheat.ObscuredTypes;
using CodeStage.AntiCheat.Storage;

/// <summary>
/// Holds the game's data: appData and the originals from the data files in Resources, the saved
/// user data (ObscuredPrefs "userData") and the run's gameData.
/// </summary>
public class DataClass : MonoBehaviour {
	/// <summary>
	/// Set in Awake; stays null until then, and a later DataClass to wake replaces it.
	/// </summary>
	public static DataClass Instance;

	public AppData appData;
	public UserData userData;
	public GameData gameData;

	#region json
	// Obscured types are plain JSON values, enums are names (numbers read too), and classes with
	// properties are written as their public fields only, so reading never runs a setter.
	static DataClass() {
		// Each exporter casts the obscured value to its plain type, so the JSON holds an ordinary
		// number, bool or string.
		JsonMapper.RegisterExporter<ObscuredInt>((v, w) => w.Write((int)v));
		JsonMapper.RegisterExporter<ObscuredFloat>((v, w) => w.Write((double)(float)v));
		JsonMapper.RegisterExporter<ObscuredDouble>((v, w) => w.Write((double)v));
		JsonMapper.RegisterExporter<ObscuredBool>((v, w) => w.Write((bool)v));
		JsonMapper.RegisterExporter<ObscuredString>((v, w) => w.Write((string)v));
		// A JSON number is rounded to the nearest int: 2.6 gives 3. Math.Round rounds halves to
		// even, so 2.5 gives 2 and 3.5 gives 4.
		Number<ObscuredInt>(v => (int)Math.Round(v));
		Number<ObscuredFloat>(v => (float)v);
		Number<ObscuredDouble>(v => v);
		// Plain float fields get importers too, so a JSON 3 or 0.5 both read into a float.
		Number<float>(v => (float)v);
		JsonMapper.RegisterImporter<bool, ObscuredBool>(v => v);
		JsonMapper.RegisterImporter<string, ObscuredString>(v => v);

		EnumByName<BlessingType>();
		EnumByName<DCCostType>();
		EnumByName<MobGradeType>();
		EnumByName<FloorTileType>();
		EnumByName<ItemCategory>();
		EnumByName<ItemGradeType>();
		EnumByName<ItemType>();
		EnumByName<SkillType>();

		Fields<UserData>();
		Fields<TownData>();
		Fields<BlessingData>();
		Fields<CharData>();
		Fields<MobData>();
		Fields<ItemData>();
		Fields<TowerData>();
	}

	/// <summary>
	/// One importer for each kind of number LitJson may read (int, long, double); int and long
	/// widen to double before convert runs.
	/// </summary>
	static void Number<T>(Func<double, T> convert) {
		JsonMapper.RegisterImporter<int, T>(v => convert(v));
		JsonMapper.RegisterImporter<long, T>(v => convert(v));
		JsonMapper.RegisterImporter<double, T>(v => convert(v));
	}

	static void EnumByName<T>() where T : struct, Enum {
		// Parsing ignores case, so "Gold" reads as DCCostType.gold; a name that matches no value
		// throws and stops the whole load.
		JsonMapper.RegisterImporter<string, T>(v => (T)System.Enum.Parse(typeof(T), v, true));
		JsonMapper.RegisterExporter<T>((v, w) => w.Write(v.ToString()));
	}

	/// <summary>
	/// Only writing is overridden here; reading these classes still goes through LitJson's default
	/// importer.
	/// </summary>
	static void Fields<T>() {
		JsonMapper.RegisterExporter<T>((obj, w) => {
			w.WriteObjectStart();
			foreach (FieldInfo field in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance)) {
				// Fields marked [NonSerialized] are skipped, such as MobData.OnCurrentHpChange.
				if ((field.Attributes & FieldAttributes.NotSerialized) != 0)
					continue;
				w.WritePropertyName(field.Name);
				// Each value is written through JsonMapper with the same writer, so the registered
				// exporters also apply to nested values and lists.
				JsonMapper.ToJson(field.GetValue(obj), w);
			}
			w.WriteObjectEnd();
		});
	}
	#endregion

	void Awake() {
		Instance = this;

		// Must run before LoadUserData, because a new user's gold comes from
		// appData.miniumStartGold.
		LoadDataFiles();
		LoadUserData();

		// gameData is rebuilt empty on every Awake and is never saved.
		gameData = new GameData();
		gameData.currentParty = new List<CharData>();
		gameData.currentMobSwarm = new List<MobData>();
		gameData.selectedTileList = new List<TileSlot>();
	}

	#region data files
	static string ReadText(string name) {
		// Resources.Load gives null for a missing file, so a missing name throws here.
		return Resources.Load<TextAsset>(name).text;
	}

	/// <summary>
	/// Reads a JSON array of T and keys each item; when two items share a key, the later one
	/// replaces the earlier.
	/// </summary>
	static Dictionary<string, T> LoadDict<T>(string name, Func<T, string> key) {
		Dictionary<string, T> dict = new Dictionary<string, T>();
		foreach (T item in JsonMapper.ToObject<T[]>(ReadText(name)))
			dict[key(item)] = item;
		return dict;
	}

	void LoadDataFiles() {
		appData = JsonMapper.ToObject<AppData>(ReadText("appData"));

		CharOriginalData.dict = LoadDict<CharOriginalData>("heroes", c => c.id);
		foreach (CharOriginalData c in CharOriginalData.dict.Values) {
			// Sprites are found by id: the full body under the id, the face under id + "Face".
			c.fullBodySprite = Resources.Load<Sprite>(c.id);
			c.faceIconSprite = Resources.Load<Sprite>(c.id + "Face");
			if (c.unlockCond == null)
				c.unlockCond = new UnlockCondition();
		}
		// Runs only after the sprites and unlock conditions are filled, so the list holds finished
		// originals.
		CharOriginalData.MakeList();

		TowerOriginalData.dict = LoadDict<TowerOriginalData>("towers", t => t.id);
		foreach (TowerOriginalData t in TowerOriginalData.dict.Values) {
			t.towerSprite = Resources.Load<Sprite>(t.id);
			if (t.unlockCond == null)
				t.unlockCond = new UnlockCondition();
		}
		TowerOriginalData.MakeList();

		MobOriginalData.dict = LoadDict<MobOriginalData>("mobs", m => m.id);
		foreach (MobOriginalData m in MobOriginalData.dict.Values)
			m.mobSprite = Resources.Load<Sprite>(m.id);
		MobOriginalData.MakeList();

		ItemOriginalData.dict = LoadDict<ItemOriginalData>("items", i => i.id);
		ItemOriginalData.MakeList();

		JobData.dict = LoadDict<JobData>("jobs", j => j.id);
		foreach (JobData j in JobData.dict.Values) {
			if (j.unlockCond == null)
				j.unlockCond = new UnlockCondition();
		}
	}
	#endregion

	#region user data
	void LoadUserData() {
		// Reset first: with no saved key, or JSON that reads as null, a new user is built below.
		userData = null;
		if (ObscuredPrefs.HasKey("userData"))
			userData = JsonMapper.ToObject<UserData>(ObscuredPrefs.GetString("userData"));

		if (userData == null) {
			userData = new UserData();
			// New-user start values: gold from appData, then fixed amounts of dia and food,
			// starting in "town".
			userData.goldNum = appData.miniumStartGold;
			userData.diaNum = 10;
			userData.foodNum = 200;
			userData.playerPos = "town";
		}

		// 빠진 목록 채우기 (새 게임, 예전 저장)
		UserData ud = userData;
		if (ud.flag == null) ud.flag = new Dictionary<string, ObscuredInt>();
		if (ud.towerData == null) ud.towerData = new List<TowerData>();
		if (ud.charData == null) ud.charData = new List<CharData>();
		if (ud.inventory == null) ud.inventory = new List<ItemData>();
		if (ud.unlockObjID == null) ud.unlockObjID = new List<string>();
		if (ud.gameRecord == null) ud.gameRecord = new GameRecord();
		if (ud.townData == null) ud.townData = new TownData();
		if (ud.townData.shopInventory == null) ud.townData.shopInventory = new List<ItemData>();
		if (ud.townData.mercCharData == null) ud.townData.mercCharData = new List<CharData>();
		// Each saved tower gets a record as well, not just the lists.
		foreach (TowerData t in ud.towerData) {
			if (t.towerRecord == null) t.towerRecord = new TowerRecord();
		}
		foreach (CharData c in ud.charData)
			c.UpdateFinalStat();
	}

	/// <summary>
	/// Serializes the whole userData through the exporters above; ObscuredPrefs.Save then writes it
	/// out.
	/// </summary>
	public void SaveUserData() {
		ObscuredPrefs.SetString("userData", JsonMapper.ToJson(userData));
		ObscuredPrefs.Save();
	}
	#endregion
}
