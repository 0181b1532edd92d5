/*
 * Builds a playable start scene in code and then drives the game from outside it. Build creates
 * each object the game looks up, registers it by name in prefabs or objects, hands both lists to
 * the provider, and creates GameControl last with its state machine set to "start". Run, RunUntil,
 * Tap and Press advance fixed frames, and after each one Pump drains the events the state machine
 * has sent. On maps each state and event pair to Go, which sets the state, updates the screens
 * through Show and calls the GameControl methods for that state, sometimes chaining into a further
 * Go. Start comes first, then Boot.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using PathologicalGames;

// The host's part, as the engine, the scene file and the state machine's graph would play it:
// it builds the start scene from the stand-ins and the game's classes, advances frames, plays taps,
// and on each event that the game sends it sets the next state and calls the game's method for it.
public class GameHost
{
	/// <summary>
	/// Fixed frame length of one thirtieth of a second; Run rounds up to whole frames, so
	/// Run(0.05f) gives 1.5 steps and runs 2 frames.
	/// </summary>
	public const float Step = 1f / 30f;

	public GameControl game;
	public PlayMakerFSM fsm;
	public DataClass data;
	public GameObjectProvider provider;
	public ToasterMessage toaster;
	public Transform uiAnchor;
	public GameObject townScreen, jobScreen, hud;
	public Intro intro;
	public CharSelect charSelect;
	public Reborn reborn;
	public StatEffect statEffect;
	public GameObject battleHud;
	public FieldControl interviewField;
	/// <summary>
	/// Both maps are keyed by object name, and a later entry with the same name replaces the
	/// earlier one; their values become the provider's arrays in Build.
	/// </summary>
	public readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
	public readonly Dictionary<string, GameObject> objects = new Dictionary<string, GameObject>();
	/// <summary>
	/// One entry per pumped event, written as "state --EVENT-&gt;" with the state the event arrived
	/// in.
	/// </summary>
	public readonly List<string> log = new List<string>();

	public UserData User { get { return data.userData; } }
	public GameData Game { get { return data.gameData; } }
	/// <summary>
	/// The active state name after all nested Go calls, so it can differ from the state an event
	/// first led to.
	/// </summary>
	public string State { get { return fsm.ActiveStateName; } }

	#region scene
	/// <summary>Loads the start scene with its save folder; the same folder loads the saved game.</summary>
	public static GameHost Start(string saveDir, int seed = 1)
	{
		// Clears the static instances and counters, so a second Start in the same process begins
		// from an empty scene rather than from the last one's objects.
		EngineHost.Clear();
		GameControl.Instance = null;
		GameControl.activeDialogue = null;
		GameControl.pauseDepth = 0;
		GameControl.backupTimeScale = 1;
		DataClass.Instance = null;
		GameObjectProvider.Instance = null;
		ToasterMessage.Instance = null;
		TowerFloor.Instance = null;
		FieldControl.Instance = null;
		DCAchievementManager.Instance = null;
		SA_BackButton.firstLevel = string.Empty;
		TargetTimeTest.targetHit = new int[5];
		Localization.language = "english";
		// The save folder is set before any object exists, and the same folder is used for loading
		// and saving; the fixed seed makes random rolls repeat from run to run.
		Application.persistentDataPath = saveDir;
		UnityEngine.Random.InitState(seed);

		GameHost host = new GameHost();
		host.Build();
		return host;
	}

	void Build()
	{
		// The tagged anchors and the camera are made first, and GameControl is made last, after
		// everything it finds by tag or through the provider.
		new GameObject("startScene").tag = "StartScene";
		Camera cam = EngineHost.CreateSceneObject<Camera>("mainCamera");
		cam.gameObject.tag = "MainCamera";
		cam.orthographic = true;
		cam.orthographicSize = 10;
		cam.gameObject.AddComponent<MainCamControl>();

		GameObject ui = new GameObject("uiAnchor");
		ui.tag = "UIAnchor";
		uiAnchor = ui.transform;
		new GameObject("fieldUIAnchor").tag = "FieldUIAnchor";

		data = EngineHost.CreateSceneObject<DataClass>("dataClass");
		EngineHost.CreateSceneObject<DCAchievementManager>("achievement");
		EngineHost.CreateSceneObject<SalaryTimer>("salaryTimer");
		EngineHost.CreateSceneObject<ADFreeDiaTimer>("adFreeDiaTimer");
		EngineHost.CreateSceneObject<ShopTimer>("shopTimer");
		EngineHost.CreateSceneObject<MercTimer>("mercTimer");
		EngineHost.CreateSceneObject<SpawnPool>("effect");
		EngineHost.CreateSceneObject<SpawnPool>("effect2");

		BuildPrefabs();

		// Created inactive so that its prefab and object arrays can be filled before it is
		// switched on.
		provider = EngineHost.CreateSceneObject<GameObjectProvider>("gameObjectProvider", null, false);
		toaster = EngineHost.CreateSceneObject<ToasterMessage>("toaster", uiAnchor);

		statEffect = Scene<StatEffect>("blessingEffect", null, false);
		objects["blessingEffect"] = statEffect.gameObject;
		LevelUp levelUp = Scene<LevelUp>("levelUp", uiAnchor, false);
		foreach (string name in new string[] { "credit", "saveLoad", "tapTip", "townStart", "waitingMsg" })
		{
			GameObject obj = new GameObject(name);
			obj.transform.SetParent(uiAnchor);
			obj.SetActive(false);
			objects[name] = obj;
		}
		// Both overlays share the UIOverlap tag; levelUp got its entry in objects from Scene
		// above.
		objects["credit"].tag = "UIOverlap";
		objects["levelUp"].tag = "UIOverlap";

		// Each tower gets its own floor map and its own field, registered under the names the
		// tower data gives.
		foreach (TowerOriginalData tower in TowerOriginalData.list)
		{
			objects[tower.floorBGObjName] = BuildFloor(tower.floorBGObjName).gameObject;
			objects[tower.fieldBGName] = BuildField(tower.fieldBGName).gameObject;
		}
		// A separate field used only by the "interview" state; Go points FieldControl.Instance at
		// it there.
		interviewField = BuildField("interviewField");

		// Both arrays are copied from the maps only now, after all prefabs, floors and fields are
		// registered, and before the provider is activated.
		provider.prefabs = new List<GameObject>(prefabs.Values).ToArray();
		provider.objects = new List<GameObject>(objects.Values).ToArray();
		provider.gameObject.SetActive(true);

		// screens under the UI anchor
		intro = Scene<Intro>("intro", uiAnchor, false);
		// The intro animator steps p1 to p2 to p3 to p4, one step per "nextTrigger", starting at
		// p1.
		intro.anim.AddTransition("p1", "nextTrigger", "p2");
		intro.anim.AddTransition("p2", "nextTrigger", "p3");
		intro.anim.AddTransition("p3", "nextTrigger", "p4");
		intro.anim.Play("p1");
		charSelect = Scene<CharSelect>("charSelect", uiAnchor, false);
		charSelect.rebornMark = new GameObject[] { new GameObject("rebornMark") };
		reborn = Scene<Reborn>("reborn", uiAnchor, false);
		BuildTown();
		BuildHud();
		jobScreen = new GameObject("job");
		jobScreen.transform.SetParent(uiAnchor);
		jobScreen.SetActive(false);
		battleHud = new GameObject("battleHud");
		Scene<BattleTimer>("battleTimer", battleHud.transform).updateInterval = 0.1f;
		battleHud.SetActive(false);
		// Top scans the UI anchor's children from last to first, so moving these overlays to the
		// end puts them ahead of the screens created after them.
		foreach (string name in new string[] { "levelUp", "credit", "saveLoad", "tapTip", "townStart", "waitingMsg" })
			objects[name].transform.SetAsLastSibling();

		// GameControl is made inactive and then activated, and the host keeps its state machine;
		// "start" holds until Boot moves it on.
		game = EngineHost.CreateSceneObject<GameControl>("gameControl", null, false);
		game.gameObject.SetActive(true);
		fsm = game.fsm;
		fsm.ActiveStateName = "start";
	}

	/// <summary>
	/// Creates a scene object and registers it in objects under its name, replacing any earlier
	/// entry.
	/// </summary>
	T Scene<T>(string name, Transform parent = null, bool active = true) where T : Component
	{
		T c = EngineHost.CreateSceneObject<T>(name, parent, active);
		objects[name] = c.gameObject;
		return c;
	}

	/// <summary>
	/// Creates a prefab and registers it in prefabs under its name.
	/// </summary>
	T Prefab<T>(string name) where T : Component
	{
		T c = EngineHost.CreatePrefab<T>(name);
		prefabs[name] = c.gameObject;
		return c;
	}

	void BuildPrefabs()
	{
		Prefab<Dialogue>("dlg").gameObject.tag = "UIInstance";
		Prefab<DialogueBlessing>("dlgBlessing");
		Prefab<DialogueInvestResult>("dlgInvestResult");
		// The quick resurrect dialog gets one cost control, filled by EngineHost.Fill, and a
		// DialogueSimple on its confirm object, which Program presses after answering the dialog.
		DialogueQuickResurrect resurrect = Prefab<DialogueQuickResurrect>("dlgQuickResurrect");
		DCCostControl resurrectCost = resurrect.gameObject.AddComponent<DCCostControl>();
		EngineHost.Fill(resurrectCost);
		resurrect.costControl = new DCCostControl[] { resurrectCost };
		resurrect.confirmDlg.AddComponent<DialogueSimple>();
		Prefab<DialogueReborn>("dlgReborn");
		Prefab<DialogueSimple>("dlgRecovery");
		Prefab<DialogueSimpleEvent>("dlgRecoveryQ");
		Prefab<DialogueUnlock>("dlgUnlock");
		Prefab<DialoguePortal>("dlgPortal");
		Prefab<SimpleLevelUp>("simpleLevelUp");
		Prefab<MsgTownLvUp>("townLevelUp");
		Prefab<Text>("toastMsg");
		Prefab<WordBalloon>("wordBalloon");
		foreach (string name in new string[] { "damageNum", "damageCriticalNum", "damageHillNum" })
			Prefab<DamageNum>(name);
		foreach (string name in new string[] { "damageEffect", "deathEffect", "avoidEffect", "coinDrop", "healEffect" })
			Prefab<SpriteRenderer>(name);
		// The hit line gets three child sprite anchors, line0 to line2, and a scale curve rising
		// from 0 at time 0 to 1 at time 0.2.
		HitLine hitLine = Prefab<HitLine>("hitLine");
		hitLine.anchor = new SpriteRenderer[3];
		for (int i = 0; i < hitLine.anchor.Length; i++)
		{
			GameObject line = new GameObject("line" + i);
			line.transform.SetParent(hitLine.transform);
			hitLine.anchor[i] = line.AddComponent<SpriteRenderer>();
		}
		hitLine.scaleCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.2f, 1));
		hitLine.transform.SetParent(null);
	}

	/// <summary>
	/// 45 tiles laid out 9 per row: tile i sits at x = i % 9, y = -(i / 9), so tile 20 is at (2,
	/// -2), and index + 1 is the next tile to the right except at the end of a row.
	/// </summary>
	TowerFloor BuildFloor(string name)
	{
		TowerFloor floor = Scene<TowerFloor>(name, null, false);
		floor.tileSlot = new TileSlot[45];
		for (int i = 0; i < 45; i++)
		{
			floor.tileSlot[i] = EngineHost.CreateSceneObject<TileSlot>("tile" + i, floor.transform);
			floor.tileSlot[i].transform.localPosition = new Vector3(i % 9, -(i / 9), 0);
		}
		return floor;
	}

	FieldControl BuildField(string name)
	{
		// the background slide measures its sprites on enable, so it sits before FieldControl, which starts the slide
		FieldBGMoveAnim bgAnim = EngineHost.CreateSceneObject<FieldBGMoveAnim>(name, null, false);
		FieldControl field = bgAnim.gameObject.AddComponent<FieldControl>();
		field.bgAnim = bgAnim;
		EngineHost.Fill(field);
		objects[name] = field.gameObject;
		// Each of the two slide anchors gets one "bg" sprite, loaded from Resources.
		foreach (Transform anchor in new Transform[] { field.bgAnim.bgAnchor, field.bgAnim.fwdAnchor })
		{
			GameObject bg = new GameObject("bg");
			bg.transform.SetParent(anchor);
			bg.AddComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("bg");
		}
		field.discoverItem.tabs = new GameObject[] { new GameObject("treasureTab"), new GameObject("emptyTab") };
		foreach (GameObject tab in field.discoverItem.tabs)
			tab.transform.SetParent(field.discoverItem.transform);

		// Five inactive party slots, each with a 2D collider, and five formations: formation k
		// holds k positions, position j at x = -2 - 1.5 * j, so formation3 uses -2, -3.5 and -5.
		PartyTeam party = field.partyTeam;
		party.partySlot = new PartySlot[5];
		party.teamFormation = new Transform[5];
		for (int i = 0; i < 5; i++)
		{
			party.partySlot[i] = EngineHost.CreateSceneObject<PartySlot>("partySlot" + i, party.transform, false);
			party.partySlot[i].activator = party.gameObject;
			party.partySlot[i].gameObject.AddComponent<BoxCollider2D>();
			GameObject form = new GameObject("formation" + (i + 1));
			form.transform.SetParent(party.transform);
			for (int j = 0; j <= i; j++)
			{
				GameObject pos = new GameObject("pos" + j);
				pos.transform.SetParent(form.transform);
				pos.transform.localPosition = new Vector3(-2 - j * 1.5f, 0, 0);
			}
			party.teamFormation[i] = form.transform;
		}
		// The single mob slot stands at x = 3, across from the party positions.
		field.mobTeam.mobSlot.activator = field.mobTeam.gameObject;
		field.mobTeam.mobSlot.transform.localPosition = new Vector3(3, 0, 0);
		return field;
	}

	public FoodBuySlot food;
	public HealBuySlot heal;
	public PotionBuySlot potion;
	public TempleBlessing blessing;
	public TempleInvest invest;
	public TempleReborn templeReborn;
	public BlessingSlot blessingSlot;
	public CharSlot charSlot;
	public GoldUpdate gold;
	public DiaUpdate dia;
	public FoodSlot foodSlot;

	void BuildTown()
	{
		townScreen = new GameObject("town");
		townScreen.tag = "UIBase";
		townScreen.transform.SetParent(uiAnchor);
		townScreen.SetActive(false);
		Transform t = townScreen.transform;
		food = EngineHost.CreateSceneObject<FoodBuySlot>("foodBuySlot", t);
		heal = EngineHost.CreateSceneObject<HealBuySlot>("healBuySlot", t);
		// Created inactive so that potionId is set before the slot is enabled; the id is null when
		// "potion01" is missing from the item data.
		potion = EngineHost.CreateSceneObject<PotionBuySlot>("potionBuySlot", t, false);
		potion.potionId = ItemOriginalData.dict.ContainsKey("potion01") ? "potion01" : null;
		potion.gameObject.SetActive(true);
		blessing = EngineHost.CreateSceneObject<TempleBlessing>("templeBlessing", t);
		invest = EngineHost.CreateSceneObject<TempleInvest>("templeInvest", t);
		blessingSlot = EngineHost.CreateSceneObject<BlessingSlot>("blessingSlot", t);
		templeReborn = EngineHost.CreateSceneObject<TempleReborn>("templeReborn", t);
	}

	/// <summary>The counters at the top of every screen, shown once a leader exists.</summary>
	void BuildHud()
	{
		// The HUD root has no parent; Show switches it on once a hero exists and never switches it
		// off.
		hud = new GameObject("hud");
		hud.SetActive(false);
		Transform t = hud.transform;
		gold = EngineHost.CreateSceneObject<GoldUpdate>("gold", t);
		dia = EngineHost.CreateSceneObject<DiaUpdate>("dia", t);
		foodSlot = EngineHost.CreateSceneObject<FoodSlot>("food", t);
		charSlot = EngineHost.CreateSceneObject<CharSlot>("charSlot", t);
	}
	#endregion

	#region frames and taps
	/// <summary>Advances the engine by the given time, acting on the game's events after each frame.</summary>
	public void Run(float seconds)
	{
		// Always at least one frame, so Run(0) still runs one frame and one Pump.
		int frames = Mathf.Max(1, Mathf.CeilToInt(seconds / Step));
		for (int i = 0; i < frames; i++)
		{
			EngineHost.Frame(Step);
			Pump();
		}
	}

	/// <summary>Runs frames until the state machine stands in the state, or the time runs out.</summary>
	public bool RunUntil(Func<bool> done, float maxSeconds = 60)
	{
		// done is checked before each frame, so a condition that already holds returns true
		// without a frame; after maxSeconds of steps, done is checked once more.
		for (float t = 0; t < maxSeconds; t += Step)
		{
			if (done())
				return true;
			EngineHost.Frame(Step);
			Pump();
		}
		return done();
	}

	/// <summary>One finger tap on the battle field.</summary>
	public void Tap()
	{
		// Sets a single touch in the Began phase and runs one frame, followed by a Pump.
		Input.SetTouches(new Touch { phase = TouchPhase.Began });
		EngineHost.Frame(Step);
		Pump();
	}

	/// <summary>A tower button in town: the tower and the floor to climb from.</summary>
	public void EnterTower(string towerID, int floor)
	{
		// Floor and position are set first, because the "tower" state passes User.playerPos to
		// game.EnterTower and then moves on to "floor".
		Game.playerTargetedFloorNum = floor;
		User.playerPos = towerID;
		Go("tower");
	}

	/// <summary>Taps a path of floor tiles, then the move button.</summary>
	public void Walk(params int[] tiles)
	{
		// Each tile is tapped in order, without a frame between taps, before the move button; the
		// Pump then handles the events the move sends.
		foreach (int tile in tiles)
			TapTile(tile);
		TowerFloor.Instance.ButtonActMove();
		Pump();
	}

	/// <summary>A tap on a floor tile (the engine's OnMouseDown on its collider).</summary>
	public void TapTile(int tileNum)
	{
		TowerFloor.Instance.tileSlot[tileNum].SendMessage("OnMouseDown");
	}

	/// <summary>Presses a button of the topmost dialog of a type under the UI anchor.</summary>
	public void Press<T>(int option) where T : Component
	{
		// A dialog of type T must be active under the UI anchor, because Top returns null
		// otherwise; events are pumped both before and after the frame, so those sent by the press
		// and by the frame are both handled.
		T dlg = Top<T>();
		dlg.SendMessage("ButtonActSelect", option);
		Pump();
		EngineHost.Frame(Step);
		Pump();
	}

	public T Top<T>() where T : Component
	{
		// Only components on the anchor's direct children count, and only children active
		// themselves; the last such child wins.
		for (int i = uiAnchor.childCount - 1; i >= 0; i--)
		{
			T c = uiAnchor.GetChild(i).GetComponent<T>();
			if (c != null && c.gameObject.activeSelf)
				return c;
		}
		return null;
	}
	#endregion

	#region state machine graph
	/// <summary>The first state: a new game starts with the intro, a saved one with GameControl.Load.</summary>
	public void Boot()
	{
		// With no hero saved the game starts with the intro; otherwise "load" is set before
		// game.Load, and the Pump handles the load event it sends through On.
		if (User.charData == null || User.charData.Count == 0)
			Go("intro");
		else
		{
			Go("load");
			game.Load();
			Pump();
		}
	}

	public void Pump()
	{
		// Events are handled first in, first out; events sent while handling one are appended and
		// handled in the same loop, so Pump returns only with an empty queue.
		while (fsm.sentEvents.Count > 0)
		{
			string e = fsm.sentEvents[0];
			fsm.sentEvents.RemoveAt(0);
			log.Add(State + " --" + e + "->");
			On(e);
		}
	}

	void On(string e)
	{
		// The key is "state:EVENT"; any pair not listed is ignored and leaves the state unchanged.
		switch (State + ":" + e)
		{
		case "load:TOWN":
		case "intro:START":
			// Both pairs share this case: TOWN leads to "town", START leads to "charSelect".
			Go(e == "TOWN" ? "town" : "charSelect");
			break;
		case "charSelect:START":
			Go("town");
			break;
		case "load:TOWER":
			// A saved game in a tower resumes at the tower's saved current floor.
			Game.playerTargetedFloorNum = User.GetTowerDataPlayerPos().currentFloorNum;
			Go("tower");
			break;
		case "town:REBIRTH":
			Go("rebirth");
			break;
		case "job:BACK":
			Go("town");
			break;
		case "floor:MOVE":
			Go("move");
			break;
		case "move:TILE_MONSTER":
			Go("battleIntro");
			break;
		case "move:TILE_EMPTY":
			Go("emptyField");
			break;
		case "move:TILE_RECOVERY":
			Go("recoveryField");
			break;
		case "move:TILE_TREASURE":
			Go("boxInfield");
			break;
		case "move:TILE_PORTAL":
			Go("townPortalInfield");
			break;
		case "move:TILE_UPSTAIR":
			Go("upStairInfield");
			break;
		case "move:TILE_DOWNSTAIR":
			Go("downStairInfield");
			break;
		case "move:TOWN":
		case "townPortalInfield:NEXT":
			Leave();
			Go("town");
			break;
		case "battle:WIN":
			Go("battleWin");
			break;
		case "battle:LOSE":
			Go("lose");
			break;
		case "battle:TIMEOVER":
		case "battle:RETREAT":
		case "battleIntro:RETREAT":
			// A battle ending by timeout or retreat is recorded here before the field is left; a
			// win is recorded in the "battleWin" state instead.
			game.BattleEndRecord();
			Leave();
			Go("floor");
			break;
		case "emptyField:RETREAT":
		case "recoveryField:RETREAT":
		case "boxInfield:RETREAT":
		case "townPortalInfield:RETREAT":
		case "upStairInfield:RETREAT":
		case "downStairInfield:RETREAT":
			Leave();
			Go("floor");
			break;
		case "recoveryField:HEAL":
			// HEAL clears the tile, while NEXT enters it without clearing; both then go on along
			// the path.
			game.PlayerClearTargetedTile();
			Continue();
			break;
		case "boxInfield:NEXT":
			Continue();
			break;
		case "recoveryField:NEXT":
		case "townPortalInfield:BACK":
			game.PlayerEnterTargetedTile();
			Continue();
			break;
		case "interview:WIN":
			// Only a win grants the job; every ending of an interview closes the field and returns
			// to "job".
			game.PlayerGetJob();
			EndInterview();
			break;
		case "interview:LOSE":
		case "interview:TIMEOVER":
			EndInterview();
			break;
		}
	}

	/// <summary>Sets the state and calls the game's methods that the state runs on entry.</summary>
	public void Go(string state)
	{
		fsm.ActiveStateName = state;
		// Every state but "town" shows its screen before its game methods run; "town" shows it
		// after them, at the end of its case.
		if (state != "town")
			Show(state);
		switch (state)
		{
		case "town":
			game.EnterTown();
			game.ClearCharDeath();
			game.TownIntroTest();
			game.PlayerGetSalary();
			game.PlayerGetFreeDia();
			game.RatePop();
			Show(state);
			break;
		case "rebirth":
			game.PlayerReborn();
			reborn.gameObject.SetActive(true);
			Go("charSelect");
			break;
		// A chaining state: after EnterTower it goes straight on to "floor", so State reads
		// "floor" when Go returns.
		case "tower":
			game.EnterTower(User.playerPos);
			Go("floor");
			break;
		case "floor":
			game.QuitSelectedField();
			game.StartupSelectedFloor();
			game.CamToFloorMode();
			game.ReturnFloor();
			game.ReadyToContinueMove();
			game.TowerFloorRefresh();
			break;
		case "move":
			game.QuitSelectedFloor();
			game.StartupSelectedField();
			game.F_PlayerMoveToTargetTile();
			break;
		case "battleIntro":
			game.CamToBattleMode();
			game.EnterTowerBattle();
			game.DisplayBattleTip();
			Go("battle");
			break;
		case "battle":
			// Activated after Show, which hides the battle HUD for every state except "battle".
			battleHud.SetActive(true);
			game.F_StartBattle();
			game.BattleStartRecord();
			break;
		case "battleWin":
			game.BattleEndRecord();
			game.BattleWinSound();
			game.BattleWinAchieve();
			// Battle type above 0 gives a boss item, and type 3 clears the tower and returns to
			// town; the type is read before the tile is cleared.
			if (game.WhichBattleType() > 0)
				game.PlayerFindBossItem();
			bool towerClear = game.WhichBattleType() == 3;
			game.PlayerClearTargetedTile();
			if (towerClear)
			{
				game.PlayerDefeatTower();
				Leave();
				Go("town");
			}
			else
				Continue();
			break;
		case "lose":
			// Death ends the run: the field and floor are left and hero select opens.
			game.PlayerDie();
			Leave();
			Go("charSelect");
			break;
		case "emptyField":
			game.PlayerEnterTargetedTile();
			Continue();
			break;
		case "recoveryField":
			// Waits on the heal dialog, which leads on through HEAL, NEXT or RETREAT in On.
			game.F_DialogueHeal();
			break;
		case "boxInfield":
			// The treasure is found and the tile is cleared on entry; the state then waits for
			// NEXT or RETREAT.
			game.F_Discover(0);
			game.PlayerClearTargetedTile();
			break;
		case "townPortalInfield":
			game.DialoguePortal();
			break;
		case "upStairInfield":
			// Going up also enters the stair tile, while going down does not; both save before
			// returning to the floor map.
			game.PlayerEnterTargetedTile();
			game.EnterUpFloor();
			DataClass.Instance.SaveUserData();
			Go("floor");
			break;
		case "downStairInfield":
			game.EnterDownFloor();
			DataClass.Instance.SaveUserData();
			Go("floor");
			break;
		case "interview":
			// Points the field instance at the interview field before the battle starts, so the
			// battle runs on that field rather than on a tower's.
			FieldControl.Instance = interviewField;
			game.InterviewStartRecord();
			game.EnterJobInterview();
			interviewField.gameObject.SetActive(true);
			game.F_StartBattle();
			break;
		}
	}

	/// <summary>After a tile: on along the path, else back to the floor map.</summary>
	public void Continue()
	{
		// Saves after every tile, then moves on if the path has steps left, or returns to the
		// floor map.
		DataClass.Instance.SaveUserData();
		if (game.IsContinueMoveLeft())
			Go("move");
		else
			Go("floor");
	}

	/// <summary>
	/// Hides the battle HUD and closes both the field and the floor view.
	/// </summary>
	void Leave()
	{
		battleHud.SetActive(false);
		game.QuitSelectedField();
		game.QuitSelectedFloor();
	}

	void EndInterview()
	{
		game.InterviewEndRecord();
		interviewField.gameObject.SetActive(false);
		Go("job");
	}

	/// <summary>The screen that each state shows.</summary>
	void Show(string state)
	{
		// The HUD appears once any hero exists and is rebound to the first hero on every screen
		// change.
		if (User.charData != null && User.charData.Count > 0)
		{
			hud.SetActive(true);
			// bound afresh each time, as the leader and its level change
			charSlot.Init(User.charData[0]);
		}
		intro.gameObject.SetActive(state == "intro");
		charSelect.gameObject.SetActive(state == "charSelect");
		// The reborn screen stays visible during hero select, since "rebirth" shows it and then
		// goes straight on to "charSelect".
		if (state != "charSelect")
			reborn.gameObject.SetActive(false);
		townScreen.SetActive(state == "town");
		jobScreen.SetActive(state == "job");
		if (state != "battle")
			battleHud.SetActive(false);
	}
	#endregion
}
