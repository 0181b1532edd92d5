using System.Collections.Generic;
using UnityEngine;
using LitJson;

/// <summary>
/// Achievements by name, with goals from the data file "achievements".
/// </summary>
public class DCAchievementManager : MonoBehaviour {
	public static DCAchievementManager Instance;

	Dictionary<string, DCAchieveEntity> entities;

	void Awake() {
		Instance = this;
		entities = new Dictionary<string, DCAchieveEntity>();
		foreach (DCAchieveEntity entity in JsonMapper.ToObject<DCAchieveEntity[]>(Resources.Load<TextAsset>("achievements").text))
			entities[entity.name] = entity;
	}

	public DCAchieveEntity GetAchieveEntityByName(string name) {
		return entities[name];
	}
}
