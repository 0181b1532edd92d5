using System.Collections.Generic;
using UnityEngine;
using LitJson;

/// <summary>
/// Achievements by name, with goals from the data file "achievements".
/// </summary>
public class DCAchievementManager : MonoBehaviour {
	static DCAchievementManager instance;

	/// <summary>
	/// Set in Awake; made on first use when no scene holds one.
	/// </summary>
	public static DCAchievementManager Instance {
		get {
			if (instance == null)
				instance = new GameObject("DCAchievementManager").AddComponent<DCAchievementManager>();
			return instance;
		}
		set {
			instance = value;
		}
	}

	Dictionary<string, DCAchieveEntity> entities;

	void Awake() {
		instance = this;
		Load();
	}

	void Load() {
		entities = new Dictionary<string, DCAchieveEntity>();
		TextAsset asset = Resources.Load<TextAsset>("achievements");
		if (asset == null)
			return;
		foreach (DCAchieveEntity entity in JsonMapper.ToObject<DCAchieveEntity[]>(asset.text))
			entities[entity.name] = entity;
	}

	/// <summary>
	/// An unknown name gets an entity that never completes and counts nothing.
	/// </summary>
	public DCAchieveEntity GetAchieveEntityByName(string name) {
		if (entities == null)
			Load();
		DCAchieveEntity entity;
		if (name != null && entities.TryGetValue(name, out entity))
			return entity;
		return new DCAchieveEntity { name = string.Empty };
	}
}
