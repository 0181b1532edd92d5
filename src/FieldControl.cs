/*
 * Drives the field view between battles: it plays the field animations and background scroll, and
 * turns the tile the player steps onto into events for GameControl's state machine. OnEnable
 * caches user, tower and game data, which the later methods rely on, and plays the entry
 * animation. PlayerMoveToTargetTile reads the current step of the selected path and picks an event
 * from the tile type, and RandomChangeOfMobTile may reroll mob tiles. The heal dialogs restore
 * every character's HP and resume the state machine with HEAL or NEXT.
 */
using UnityEngine;

public class FieldControl : MonoBehaviour {

	public static FieldControl Instance;
	public Animator anim;
	public PartyTeam partyTeam;
	public MobTeam mobTeam;
	public DCTab discoverItem;
	public FieldBGMoveAnim bgAnim;

	TowerData td;
	GameData gd;
	UserData ud;

	void Awake() {
		// Exposes this instance globally; a later Awake of another instance replaces it.
		Instance = this;
	}
	
	void OnEnable() {
		if (DataClass.Instance == null) return;
		ud = DataClass.Instance.userData;
		td = ud.GetTowerDataPlayerPos();
		gd = DataClass.Instance.gameData;

		BattleEnter();
	}

	public void BattleEnter() {
		// Layer -1 and normalized time 0 restart the clip from its start even if it is already
		// playing.
		anim.Play("enter", -1, 0f);
		bgAnim.AnimBG(5, 2f);
	}

	public void Lose() {
		anim.Play("lose", -1, 0f);
	}

	public void Win() {
		anim.Play("win", -1, 0f);
	}

	public void StartBattle() {
		partyTeam.Refresh();
		mobTeam.Refresh();
		// Only steps after the first one in the selected path play the new-enemy animation.
		if (gd.playerPosInSelectedTile > 0) {
			anim.Play("newEnemy", -1, 0f);
			bgAnim.AnimBG(10, 2f);
		}

		StatEffect effect = GameObjectProvider.Instance.GetObject("blessingEffect").GetComponent<StatEffect>();
		effect.PopBlessingNormal();
	}

	public void Discover(int type) {
		discoverItem.TabSelect(type);
		anim.Play("discover", -1, 0f);
		bgAnim.AnimBG(10, 2f);
	}
	
	public void PlayerMoveToTargetTile() {
		FloorTileData newTileData = gd.selectedTileList[gd.playerPosInSelectedTile].tileData;
		// The step index chooses both the tile data and the tile number recorded as the target.
		gd.playerTargetedTileNum = gd.selectedTileList[gd.playerPosInSelectedTile].tileNum;
		
		switch (newTileData.tileType) {
		case FloorTileType.Boss:
		case FloorTileType.DevilKing:
			GameControl.Instance.fsm.SendEvent("TILE_MONSTER");
			break;
			
		case FloorTileType.Mob:
			RandomChangeOfMobTile(gd.selectedTileList[gd.playerPosInSelectedTile]);
			break;
			
		case FloorTileType.Empty:
			GameControl.Instance.fsm.SendEvent("TILE_EMPTY");
			break;
			
		case FloorTileType.Recovery:
			GameControl.Instance.fsm.SendEvent("TILE_RECOVERY");
			break;
			
		case FloorTileType.Treasure:
			GameControl.Instance.fsm.SendEvent("TILE_TREASURE");
			break;
			
		case FloorTileType.TownPotal:
			GameControl.Instance.fsm.SendEvent("TILE_PORTAL");
			break;
			
		case FloorTileType.UpStair:
			GameControl.Instance.fsm.SendEvent("TILE_UPSTAIR");
			break;
			
		case FloorTileType.DownStair:
			// On floor 0, going down leaves the tower: the player enters the tile and the machine
			// goes to TOWN.
			if (td.currentFloorNum == 0) {
				GameControl.Instance.PlayerEnterTargetedTile();
				GameControl.Instance.fsm.SendEvent("TOWN");
			}
			else {
				GameControl.Instance.fsm.SendEvent("TILE_DOWNSTAIR");
			}
			break;
		}	
	}
	
	void RandomChangeOfMobTile (TileSlot slot) {
		int rand = UnityEngine.Random.Range(0, 100);
		// Tiles 19 and 25 always fight, skipping the reroll.
		if (slot.tileNum == 19 || slot.tileNum == 25) {
			GameControl.Instance.fsm.SendEvent("TILE_MONSTER");
			return;
		}
		FloorTileType type = slot.tileData.RandomChangeOfMobTile();
		if (type == FloorTileType.Mob) {
			GameControl.Instance.fsm.SendEvent("TILE_MONSTER");
			return;
		}
		
		DCUtility.soundPopAtOrigin("discoverField");
		switch (type) {
		case FloorTileType.Empty:
			if (ToasterMessage.Instance != null)
				ToasterMessage.Instance.SetSimpleMessage(Localization.Get("thereNothing"), string.Empty);
			// Only the empty outcome moves the player onto the tile here.
			td.playerPos = slot.tileNum;
			GameControl.Instance.fsm.SendEvent("TILE_EMPTY");
			break;

		case FloorTileType.Treasure:
			if (ToasterMessage.Instance != null)
				ToasterMessage.Instance.SetSimpleMessage(Localization.Get("discoverBox"), string.Empty);
			GameControl.Instance.fsm.SendEvent("TILE_TREASURE");
			break;
			
		case FloorTileType.Recovery:
			if (ToasterMessage.Instance != null)
				ToasterMessage.Instance.SetSimpleMessage(Localization.Get("discoverRecovery"), string.Empty);
			GameControl.Instance.fsm.SendEvent("TILE_RECOVERY");
			break;
		}
	}
	
	void RecoveryAllChar () {
		DCUtility.soundPopAtOrigin("recovery");
		for (int i = 0; i < ud.charData.Count; i ++) {
			// Full heal: HP is set to each character's final max HP stat.
			ud.charData[i].CurrentHp = (int)ud.charData[i].finalStat.hp;
		}

		DialogueSimple dlg = GameObjectProvider.Instance.InstancePrefab("dlgRecovery", null, "UIAnchor").GetComponent<DialogueSimple>();
		dlg.Init((int num) => {
			GameControl.Instance.fsm.SendEvent("HEAL");
		});
	}

	public void DialogueHeal () {
		DialogueSimpleEvent dlg = GameObjectProvider.Instance.InstancePrefab("dlgRecoveryQ", null, "UIAnchor").GetComponent<DialogueSimpleEvent>();
		dlg.Init(ActionHeal);
	}

	void ActionHeal(int selectNum) {
		// Choice 0 heals; any other choice skips ahead with NEXT.
		if (selectNum == 0)
			RecoveryAllChar();
		else
			GameControl.Instance.fsm.SendEvent("NEXT");
	}
}
