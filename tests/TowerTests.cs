/*
 * Integration tests drive the tower game through the shared GameHost. Each test starts in town or
 * enters tower01, edits the cached TowerData tiles and the heroes' stats directly, then advances
 * the state machine with Walk, Tap, Press, Run and Pump. It then asserts on the state name, the
 * event log and the saved user data. The helpers depend on call order: td is set only by
 * EnterTower or by hand, and Tile edits must come before Stand or Walk so the floor is entered
 * with them. Sure and Kill rig the leader and the current mob so a tap's outcome does not depend
 * on chance. Tests share static instances such as FieldControl.Instance, TowerFloor.Instance and
 * TargetTimeTest.targetHit, which the assembly-wide disabled parallelization keeps apart.
 */
using System;
using System.Linq;
using PathologicalGames;
using UnityEngine;
using Xunit;

public class TowerTests : TestBase
{
	/// <summary>
	/// Tower record of the floor the player stands in, cached by EnterTower; FloorLayout builds its
	/// own, and the other tests that never enter the tower leave it null.
	/// </summary>
	TowerData td;

	/// <summary>
	/// The leader is the first entry of charData; Merc appends, so added mercenaries never take
	/// index 0.
	/// </summary>
	CharData Leader
	{
		get { return User.charData[0]; }
	}

	/// <summary>
	/// TowerEntry shows what the first entry produces: a 45-tile floor with the player on tile 18.
	/// </summary>
	void EnterTower(int floor = 0)
	{
		StartInTown();
		host.EnterTower("tower01", floor);
		td = User.GetTowerDataPlayerPos();
	}

	/// <summary>
	/// The tile is changed in place with no redraw, so the floor view only reflects it after a
	/// later transition such as Stand or Walk; mob and num are written even for tiles that are not
	/// mobs.
	/// </summary>
	void Tile(int n, FloorTileType type, string mob = "slime", int num = 1)
	{
		td.tileData[n].tileType = type;
		td.tileData[n].mobID = mob;
		td.tileData[n].mobNum = num;
	}

	/// <summary>
	/// Re-entering the floor state after writing playerPos makes the view and the next tapped path
	/// start from the new tile.
	/// </summary>
	void Stand(int pos)
	{
		td.playerPos = pos;
		host.Go("floor");
	}

	/// <summary>
	/// Builds a hero from the original data dictionary with a second argument of 0 and puts it in
	/// formation slot pos; an unknown id throws in the dictionary lookup.
	/// </summary>
	CharData Merc(string id, int pos)
	{
		CharData c = new CharData(CharOriginalData.dict[id], 0);
		c.formationPos = pos;
		User.charData.Add(c);
		return c;
	}

	/// <summary>The leader's next attack on the mob in the slot hits without a critical (or always criticals).</summary>
	void Sure(bool critical = false)
	{
		// The changes stay in force for every later tap until the test overwrites these fields, so
		// a test that calls Sure once keeps the rigging for the rest of the battle.
		Leader.finalStat.conlv = 20;
		Leader.finalStat.criRatio = critical ? 100 : -30;
		Mob.mobData.stat.conlv = 0;
	}

	/// <summary>
	/// Measures the mob's HP before and after one tap, so the result counts every damage source of
	/// that tap and not only the leader's hit.
	/// </summary>
	int Tapped()
	{
		int hp = Mob.mobData.CurrentHp;
		host.Tap();
		return hp - Mob.mobData.CurrentHp;
	}

	/// <summary>
	/// With the mob at 1 HP, the sure hit ends it; when it is the last of the swarm the battle
	/// resolves inside this same tap, which Job and Victory rely on.
	/// </summary>
	void Kill()
	{
		Sure();
		Mob.mobData.CurrentHp = 1;
		host.Tap();
	}

	/// <summary>The shop gets 20 items, boxes among them, the mercenaries six heroes near the merc level; both timers restart.</summary>
	[Fact]
	public void ShopAndMercStock()
	{
		StartInTown();
		TownData town = User.townData;
		town.RechargeShop();
		Assert.Equal(20, town.shopInventory.Count);
		int boxes = town.shopInventory.Count(i => ItemData.WhichCategory(i) == ItemCategory.Box);
		Assert.InRange(boxes, 1, 10);
		Assert.All(town.shopInventory, i => Assert.False(i.GetOriginal().isBossItem));
		// The refill time is stored as an OLE Automation date; the 59 to 60 minute window allows
		// for the time the test takes after the refill.
		Assert.InRange((DateTime.FromOADate(town.nextShopUpdateTime) - DateTime.Now).TotalMinutes, 59, 60);

		town.mercLevel = 10;
		town.RechargeMerc();
		Assert.Equal(6, town.mercCharData.Count);
		Assert.All(town.mercCharData, c => Assert.InRange(c.Level, 5, 11));
		Assert.InRange((DateTime.FromOADate(town.nextMercUpdateTime) - DateTime.Now).TotalMinutes, 59, 60);
	}

	/// <summary>The leader alone at full HP beats an interviewer, gets the job, is restored; salary and free dia once per expiry.</summary>
	[Fact]
	public void Job()
	{
		StartInTown();
		// A mercenary is added so the test can show that the interview takes the leader alone into
		// battle.
		Merc("merc01", 1);
		// The leader is wounded first to show that the interview heals for the fight and
		// afterwards puts back this same HP, checked below as 10 on both the data and the slot's
		// label.
		Leader.CurrentHp = 10;
		host.Go("job");
		Game.currentTargetedJob = JobData.dict["job01"];
		host.Go("interview");
		Assert.Single(Game.currentParty);
		Assert.Equal((int)Leader.finalStat.hp, Leader.CurrentHp);
		MobData interviewer = Assert.Single(Game.currentMobSwarm);
		Assert.Equal(MobGradeType.Interviewer, interviewer.gradeType);
		Assert.Equal(3, (int)interviewer.levelNum);
		Assert.Same(interviewer, Mob.mobData);
		Kill();
		Assert.Equal("job", host.State);
		Assert.Equal("job01", (string)User.currentJob);
		Assert.True(DCAchievementManager.Instance.GetAchieveEntityByName("getJob").isComplete);
		Assert.Equal(10, Leader.CurrentHp);
		Assert.Equal("10", host.charSlot.hpText.text);
		Assert.Equal(2, User.charData.Count);

		// Going BACK from the job screen pays the salary and starts its timer; the extra town
		// visit that follows shows it is not paid a second time.
		int gold = User.GoldNum, dia = User.DiaNum;
		host.fsm.SendEvent("BACK");
		host.Pump();
		Assert.Equal(gold + 300, User.GoldNum);
		Assert.True(DCAchievementManager.Instance.GetAchieveEntityByName("getSalary").isComplete);
		Assert.Equal(TimerState.running, SalaryTimer.Instance.state);
		Assert.Equal(dia, User.DiaNum);
		host.Go("town");
		Assert.Equal(gold + 300, User.GoldNum);
		// Moving the free dia time one minute into the past makes it due: the next town visit
		// grants one dia and the visit after grants none, so the grant also moves the time
		// forward.
		User.nextADFreeDiaTime = DateTime.Now.AddMinutes(-1).ToOADate();
		host.Go("town");
		Assert.Equal(dia + 1, User.DiaNum);
		host.Go("town");
		Assert.Equal(dia + 1, User.DiaNum);
	}

	/// <summary>The town intro shows on the first visit only.</summary>
	[Fact]
	public void TownIntro()
	{
		StartInTown();
		GameObject intro = host.objects["townStart"];
		Assert.True(intro.activeSelf);
		// The flag is set on the first visit; hiding the object by hand then shows that the next
		// visit leaves it inactive.
		Assert.Equal(1, User.GetFlag("townIntro"));
		intro.SetActive(false);
		host.Go("town");
		Assert.False(intro.activeSelf);
	}

	/// <summary>The first visit makes the tower; the same floor keeps its tiles, another is built; a short floor is rebuilt when read.</summary>
	[Fact]
	public void TowerEntry()
	{
		EnterTower();
		Assert.Equal("floor", host.State);
		Assert.Single(User.towerData);
		Assert.Equal(45, td.tileData.Count);
		Assert.Equal(18, (int)td.playerPos);
		// The floor singleton must be the component on tower01's own floor object, and each slot
		// holds the same FloorTileData object as the tower record.
		Assert.Same(host.objects["tower01Floor"].GetComponent<TowerFloor>(), TowerFloor.Instance);
		Assert.True(TowerFloor.Instance.gameObject.activeSelf);
		Assert.Same(td.tileData[25], TowerFloor.Instance.tileSlot[25].tileData);
		// Kept to test identity: re-entering the same floor keeps this object, while entering
		// floor 3 replaces the tile list.
		FloorTileData first = td.tileData[0];
		host.Go("town");
		User.playerPos = "tower01";
		host.Go("tower");
		Assert.Same(first, td.tileData[0]);
		host.EnterTower("tower01", 3);
		Assert.Equal(3, (int)td.currentFloorNum);
		Assert.NotSame(first, td.tileData[0]);
		// Any list shorter than 45 tiles is rebuilt in full when the floor state is entered, with
		// the down stair back on 18.
		td.tileData.RemoveRange(10, 35);
		host.Go("floor");
		Assert.Equal(45, td.tileData.Count);
		Assert.Equal(FloorTileType.DownStair, td.tileData[18].tileType);
	}

	/// <summary>Taps make a path of neighbours; the move walks it tile by tile until a tile stops it.</summary>
	[Fact]
	public void FloorMapAndMoving()
	{
		EnterTower();
		Tile(9, FloorTileType.Mob);
		Tile(10, FloorTileType.Empty);
		Tile(11, FloorTileType.Recovery);
		// From tile 18, tapping 10 first is refused; 9 is accepted, 10 extends the path, and
		// tapping 9 again drops 10 from the end, leaving [9].
		host.TapTile(10);
		Assert.Empty(Game.selectedTileList);
		host.TapTile(9);
		host.TapTile(10);
		host.TapTile(9);
		Assert.Equal(new[] { 9 }, Game.selectedTileList.Select(t => t.tileNum));
		host.TapTile(10);
		host.TapTile(11);
		Assert.Equal(new[] { 9, 10, 11 }, Game.selectedTileList.Select(t => t.tileNum));
		Assert.True(TowerFloor.Instance.tileSlot[11].pathMark.activeSelf);
		// A fixed seed makes the random part of the move repeatable.
		UnityEngine.Random.InitState(0);
		TowerFloor.Instance.ButtonActMove();
		host.Pump();
		Assert.Equal("recoveryField", host.State);
		Assert.Equal(10, (int)td.playerPos);
		// With this seed mob tile 9 turns empty instead of starting a battle, so the log shows two
		// TILE_EMPTY steps then TILE_RECOVERY, and the player stays on 10, the tile before the
		// recovery tile.
		Assert.Equal(FloorTileType.Empty, td.tileData[9].tileType);
		// Skip(1) drops the log's first entry, which comes from entering the floor.
		Assert.Equal(new[] { "floor --MOVE->", "move --TILE_EMPTY->", "move --TILE_EMPTY->", "move --TILE_RECOVERY->" }, host.log.Skip(1));
		// A retreat from the recovery state returns to the floor with the path cleared and the
		// player marker on tile 10.
		host.game.PlayerRetreat();
		host.Pump();
		Assert.Equal("floor", host.State);
		Assert.Empty(Game.selectedTileList);
		Assert.True(TowerFloor.Instance.tileSlot[10].playerMark.activeSelf);
	}

	/// <summary>Up a floor arrives on 18, down on 26, one food per hero each; down from floor 0 goes to town.</summary>
	[Fact]
	public void Stairs()
	{
		EnterTower();
		Merc("merc01", 1);
		int food = User.FoodNum;
		// A nonzero kill count and a spawned pooled effect let the test show that changing floors
		// resets the count and despawns pooled effects.
		td.towerRecord.floorKillNum0 = 5;
		Transform fog = PoolManager.Pools["effect2"].Spawn(host.prefabs["deathEffect"], Vector3.zero, Quaternion.identity);
		Stand(17);
		// Walking from 17 onto the up stair on 26 climbs one floor; with two heroes the food drops
		// by 2.
		host.Walk(26);
		Assert.Equal("floor", host.State);
		Assert.Equal(1, (int)td.currentFloorNum);
		Assert.Equal(1, (int)td.maxFloor);
		Assert.Equal(18, (int)td.playerPos);
		Assert.Equal(0, (int)td.towerRecord.floorKillNum0);
		Assert.Equal(food - 2, User.FoodNum);
		Assert.False(fog.gameObject.activeSelf);
		// The new floor's tiles are random, so tile 9 is emptied to keep the walk from stopping
		// there before the stair on 18.
		Tile(9, FloorTileType.Empty);
		host.Walk(9);
		host.Walk(18);
		Assert.Equal(0, (int)td.currentFloorNum);
		Assert.Equal(1, (int)td.maxFloor);
		Assert.Equal(26, (int)td.playerPos);
		Assert.Equal(food - 4, User.FoodNum);
		// On floor 0 the down stair on 18 leads to town and costs no food.
		Stand(9);
		host.Walk(18);
		Assert.Equal("town", host.State);
		Assert.Equal(food - 4, User.FoodNum);
	}

	/// <summary>Recovery yes heals all and clears the tile, no walks on; the portal stays or goes; treasure shows its tab.</summary>
	[Fact]
	public void RecoveryPortalTreasure()
	{
		EnterTower();
		CharData merc = Merc("merc01", 1);
		Leader.CurrentHp = 5;
		merc.CurrentHp = 1;
		Tile(9, FloorTileType.Recovery);
		Tile(0, FloorTileType.TownPotal);
		Tile(1, FloorTileType.Treasure);
		// Walk queues three tiles; each one opens a dialogue that must be answered before the path
		// goes on.
		host.Walk(9, 0, 1);
		// Button 0 of the recovery dialogue heals every hero to full; the simple dialogue that
		// follows is closed, and only then is the recovery tile cleared.
		host.Press<DialogueSimpleEvent>(0);
		Assert.Equal((int)Leader.finalStat.hp, Leader.CurrentHp);
		Assert.Equal((int)merc.finalStat.hp, merc.CurrentHp);
		host.Press<DialogueSimple>(0);
		Assert.Equal(FloorTileType.Empty, td.tileData[9].tileType);
		Assert.Equal("townPortalInfield", host.State);
		// Button 1 keeps the player in the tower, so the walk goes on to the treasure tile, which
		// is emptied once found.
		host.Press<DialoguePortal>(1);
		Assert.Equal("boxInfield", host.State);
		DCTab tab = FieldControl.Instance.discoverItem;
		Assert.True(tab.tabs[0].activeSelf);
		Assert.False(tab.tabs[1].activeSelf);
		Assert.Equal(FloorTileType.Empty, td.tileData[1].tileType);
		host.fsm.SendEvent("NEXT");
		host.Pump();
		Assert.Equal("floor", host.State);
		Assert.Equal(1, (int)td.playerPos);

		Leader.CurrentHp = 5;
		Tile(2, FloorTileType.Recovery);
		Tile(3, FloorTileType.TownPotal);
		host.Walk(2, 3);
		// Button 1 declines: no healing, the recovery tile stays, and the player moves on toward 3
		// while playerPos still reads 2 as the portal dialogue opens.
		host.Press<DialogueSimpleEvent>(1);
		Assert.Equal(5, Leader.CurrentHp);
		Assert.Equal(FloorTileType.Recovery, td.tileData[2].tileType);
		Assert.Equal(2, (int)td.playerPos);
		host.Press<DialoguePortal>(0);
		Assert.Equal("town", host.State);
	}

	/// <summary>Tile 19 fights its mobs at the floor's level: the formation, tap damage, criticals, Hill_10, mob hits and misses, the auto potion, the screen.</summary>
	[Fact]
	public void Battle()
	{
		EnterTower();
		CharData merc = Merc("merc01", 1);
		Tile(19, FloorTileType.Mob, "slime", 2);
		UnityEngine.Random.InitState(0);
		host.Walk(19);
		Assert.Equal("battle", host.State);
		Assert.Equal(2, Game.currentMobSwarm.Count);
		Assert.All(Game.currentMobSwarm, m => Assert.InRange((int)m.levelNum, 0, 1));
		PartyTeam party = FieldControl.Instance.partyTeam;
		// The mercenary in formation slot 1 is placed at child 1 of formation 1, and the unused
		// third slot is hidden.
		Assert.Equal(party.teamFormation[1].GetChild(1).position, party.partySlot[1].transform.position);
		Assert.False(party.partySlot[2].gameObject.activeSelf);
		Assert.EndsWith("(1/2)</color>", Mob.mobNameText.text);
		MobData mob = Mob.mobData;
		Assert.Equal(mob.stat.hp + "/" + mob.stat.hp, Mob.hpText.text);
		Assert.True(host.battleHud.activeSelf);

		// Every hero and the mob get fixed stats so the tap damage below is exact; the expected
		// values 33 and 149 follow from these numbers together with the rigged hit chances.
		mob.stat.hp = 10000;
		mob.CurrentHp = 10000;
		mob.stat.def = 20;
		foreach (CharData c in User.charData)
		{
			c.finalStat.atk = 100;
			c.level = 4;
			c.finalStat.conlv = 20;
			c.finalStat.criRatio = -30;
			c.finalStat.criDamage = 50;
		}
		mob.stat.conlv = 0;
		// Hill_10 heals the leader on each tap: HP goes from 10 to 13 after the first tap and to
		// 27 after the second.
		Leader.stat.skill = SkillType.Hill_10;
		Leader.CurrentHp = 10;
		// Loyalty 0 and then 100 on the mercenary changes what Tapped measures between the two
		// taps.
		merc.finalStat.loyalty = 0;
		Assert.Equal(33, Tapped());
		Assert.Equal(13, Leader.CurrentHp);
		Assert.NotNull(UnityEngine.Object.FindObjectOfType<HitLine>());
		Sure(true);
		merc.finalStat.loyalty = 100;
		Assert.Equal(149 + 33, Tapped());
		Assert.Equal(27, Leader.CurrentHp);
		Assert.Contains(UnityEngine.Object.FindObjectsOfType<DamageNum>(), d => d.damageNumText.text == "149");

		Leader.stat.skill = SkillType.None;
		Leader.CurrentHp = merc.CurrentHp = 40;
		// With the mob at atk 100 and level 4 against def 20, the heroes lose 33 of their combined
		// 80 HP in about three seconds. Full avoidance then makes later attacks miss, so the sum
		// stays at 47 while two hits are counted in all.
		mob.stat.atk = 100;
		mob.levelNum = 4;
		foreach (CharData c in User.charData)
		{
			c.finalStat.def = 20;
			c.finalStat.avoidRatio = -30;
		}
		int hp = mob.CurrentHp;
		host.Run(3.1f);
		Assert.True(mob.CurrentHp < hp);
		Assert.Equal(80 - 33, Leader.CurrentHp + merc.CurrentHp);
		Leader.finalStat.avoidRatio = merc.finalStat.avoidRatio = 100;
		host.Run(3f);
		Assert.Equal(80 - 33, Leader.CurrentHp + merc.CurrentHp);
		Assert.Equal(2, TargetTimeTest.targetHit.Sum());
		// Game.Timer counts down: after 6.1 seconds of running it lies between 3 and 4, and the
		// label shows it rounded up.
		Assert.Equal(Mathf.CeilToInt(Game.Timer).ToString(), host.battleHud.GetComponentInChildren<BattleTimer>().timeText.text);
		Assert.InRange(Game.Timer, 3, 4);

		// With one potion in the inventory, the auto potion heals the mercenary from 5 HP to full
		// and uses the potion up; isEditor is true only during this short run.
		User.inventory.Add(new ItemData(ItemOriginalData.dict["potion01"], 0, ItemGradeType.Common));
		merc.CurrentHp = 5;
		Application.isEditor = true;
		host.Run(0.3f);
		Application.isEditor = false;
		Assert.Equal((int)merc.finalStat.hp, merc.CurrentHp);
		Assert.Equal(0, User.ItemCount(ItemCategory.Potion));
	}

	/// <summary>Each mob pays boosted doubled gold and exp and is counted; the last one wins; the record, the cleared tile, the boss item and reward.</summary>
	[Fact]
	public void Victory()
	{
		EnterTower();
		CharData merc = Merc("merc01", 1);
		Leader.level = merc.level = 5;
		// A gold blessing with one turn left and an ATK blessing with five: the win takes one turn
		// from each, which ends the gold one.
		User.blessingSpecial = new BlessingData { type = BlessingType.GoldCollect, val = 2, RemainTurn = 1 };
		User.blessingNormal = new BlessingData { type = BlessingType.ATK, val = 3, RemainTurn = 5 };
		Tile(19, FloorTileType.Mob, "slime", 2);
		host.Walk(19);
		MobData mob = Mob.mobData;
		int gold = User.GoldNum, food = User.FoodNum;
		Kill();
		// While the GoldCollect blessing is active each kill pays four times the mob's gold; the
		// boss below, after that blessing ended, pays twice the reward plus 500.
		Assert.Equal(gold + mob.GetRewardGold() * 4, User.GoldNum);
		// Each hero gets the mob's full exp; it is not split across the party.
		Assert.Equal(mob.GetRewardExp(), Leader.Exp);
		Assert.Equal(mob.GetRewardExp(), merc.Exp);
		Assert.EndsWith((mob.GetRewardGold() * 4).ToString(), host.statEffect.goldText.text);
		Assert.Equal(1, (int)td.towerRecord.floorKillNum0);
		Assert.Equal(1, (int)td.towerRecord.towerKillNum0);
		Assert.Equal(1, (int)User.gameRecord.totalKillNum0);
		// After 0.4 seconds the second mob takes the slot and the battle timer starts again near
		// 10.
		host.Run(0.4f);
		Assert.Same(Game.currentMobSwarm[1], Mob.mobData);
		Assert.EndsWith("(2/2)</color>", Mob.mobNameText.text);
		Assert.InRange(Game.Timer, 9.5f, 10f);
		Kill();
		Assert.Equal("floor", host.State);
		Assert.Equal(food - 2, User.FoodNum);
		Assert.Equal(BlessingType.None, User.blessingSpecial.type);
		Assert.Equal(4, User.blessingNormal.RemainTurn);
		Assert.True(td.towerRecord.floorPlayTime > 0);
		Assert.Equal(FloorTileType.Empty, td.tileData[19].tileType);
		Assert.Equal(19, (int)td.playerPos);

		// Floor 4 has a boss on tile 25, entered by standing on 24 and stepping onto it.
		host.EnterTower("tower01", 4);
		Stand(24);
		host.Walk(25);
		MobData boss = Mob.mobData;
		Assert.Equal(MobGradeType.Boss, boss.gradeType);
		gold = User.GoldNum;
		int items = User.inventory.Count;
		Kill();
		Assert.Equal("floor", host.State);
		Assert.Equal(4, (int)td.bossDefeatFloor);
		Assert.True(User.inventory.Last().GetOriginal().isBossItem);
		Assert.Equal(items + 1, User.inventory.Count);
		Assert.Equal(gold + boss.GetRewardGold() * 2 + 500, User.GoldNum);
		Assert.Equal("bossWin", AudioSource.lastPlayed);
		Assert.Equal(1, DCAchievementManager.Instance.GetAchieveEntityByName("defeatBoss").Count);
	}

	/// <summary>Time over and a retreat leave the tile; a retreat from the floor is ignored; falls get one prompt at a time, the leader's decline loses the run.</summary>
	[Fact]
	public void Defeat()
	{
		EnterTower();
		CharData m1 = Merc("merc01", 1), m2 = Merc("merc02", 2);
		int food = User.FoodNum;
		host.Walk(19);
		// An unkillable mob and full avoidance let the battle time run out; RunUntil allows up to
		// 11 seconds for the return to the floor.
		Mob.mobData.stat.hp = Mob.mobData.CurrentHp = 10000;
		foreach (CharData c in User.charData)
			c.finalStat.avoidRatio = 100;
		Assert.True(host.RunUntil(() => host.State == "floor", 11));
		Assert.Contains("battle --TIMEOVER->", host.log);
		Assert.Equal(FloorTileType.Mob, td.tileData[19].tileType);
		// Time over puts the player back on 18 with the mob tile intact, and food still drops by
		// one per hero, three here.
		Assert.Equal(18, (int)td.playerPos);
		Assert.Equal(food - 3, User.FoodNum);
		// A retreat while on the floor adds no log entry; during battle it returns to the floor
		// and leaves the mob tile in place.
		int events = host.log.Count;
		host.game.PlayerRetreat();
		host.Pump();
		Assert.Equal(events, host.log.Count);
		host.Walk(19);
		host.game.PlayerRetreat();
		host.Pump();
		Assert.Equal("floor", host.State);
		Assert.Equal(FloorTileType.Mob, td.tileData[19].tileType);

		host.Walk(19);
		// With no dia, gold or food and both mercenaries down, only one resurrect prompt is open
		// at a time.
		User.DiaNum = 0;
		User.GoldNum = 100;
		User.FoodNum = 0;
		m1.CurrentHp = 0;
		m2.CurrentHp = 0;
		host.Run(0.2f);
		Assert.Single(UnityEngine.Object.FindObjectsOfType<DialogueQuickResurrect>());
		// With 0 dia the resurrect fails and opens a Dialogue; after closing it and setting 10
		// dia, the retry revives m1 for one dia.
		host.Press<DialogueQuickResurrect>(0);
		Assert.Equal(0, m1.CurrentHp);
		host.Press<Dialogue>(1);
		User.DiaNum = 10;
		host.Press<DialogueQuickResurrect>(0);
		Assert.Equal((int)m1.finalStat.hp, m1.CurrentHp);
		Assert.Equal(9, User.DiaNum);
		host.Run(0.2f);
		// Declining for m2 removes it from the party and puts it first in the town's mercenary
		// list.
		host.Press<DialogueQuickResurrect>(1);
		Assert.DoesNotContain(m2, User.charData);
		Assert.Same(m2, User.townData.mercCharData[0]);
		int deaths = User.gameRecord.deathNum;
		Leader.CurrentHp = 0;
		host.Run(0.2f);
		// When the leader falls the prompt shows the leader part, and declining asks for
		// confirmation first; the state stays battle until button 1 of that confirmation.
		DialogueQuickResurrect dlg = host.Top<DialogueQuickResurrect>();
		Assert.True(dlg.partyLeaderObj.activeSelf);
		host.Press<DialogueQuickResurrect>(1);
		Assert.True(dlg.confirmDlg.activeSelf);
		Assert.Equal("battle", host.State);
		dlg.confirmDlg.GetComponent<DialogueSimple>().ButtonActSelect(1);
		host.Pump();
		// Losing the run goes to hero select, sends m1 to town, empties the tower, adds two
		// deaths, and sets gold to 500, food to 200 and the position to town.
		Assert.Equal("charSelect", host.State);
		Assert.Single(User.charData);
		Assert.Same(m1, User.townData.mercCharData[0]);
		Assert.Equal(0, (int)td.currentFloorNum);
		Assert.Empty(td.tileData);
		Assert.Equal(deaths + 2, (int)User.gameRecord.deathNum);
		Assert.Equal(500, User.GoldNum);
		Assert.Equal(200, User.FoodNum);
		Assert.Equal("town", (string)User.playerPos);
	}

	/// <summary>Stairs at 18 and 26, mobs from the list at 19 and 25, a boss on every fifth floor, the devil king on the hundredth; a mob tile rerolls to four kinds only.</summary>
	[Fact]
	public void FloorLayout()
	{
		// Built without entering the game; floors 0, 4, 9 and 99 cover the plain, boss and
		// devil-king cases, with 99 being the hundredth floor counted from 0.
		td = new TowerData(TowerOriginalData.dict["tower01"]);
		foreach (int floor in new[] { 0, 4, 9, 99 })
		{
			td.BuildNewFloor(floor);
			Assert.Equal(45, td.tileData.Count);
			Assert.Equal(FloorTileType.DownStair, td.tileData[18].tileType);
			Assert.Equal(FloorTileType.UpStair, td.tileData[26].tileType);
			Assert.Equal(FloorTileType.Mob, td.tileData[19].tileType);
			FloorTileType boss = floor == 0 ? FloorTileType.Mob : floor == 99 ? FloorTileType.DevilKing : FloorTileType.Boss;
			Assert.Equal(boss, td.tileData[25].tileType);
			if (floor > 0)
				Assert.Equal(floor == 99 ? MobGradeType.DevilKing : MobGradeType.Boss, MobOriginalData.dict[td.tileData[25].mobID].gradeType);
			Assert.All(td.tileData.Where(t => t.tileType == FloorTileType.Mob), t => Assert.Contains(t.mobID, td.GetOriginal().mobList));
			Assert.All(td.tileData.Where(t => t.mobID != null), t => Assert.True(t.mobNum >= 1));
		}
		FloorTileData tile = new FloorTileData();
		// 200 rerolls make it very likely that every possible kind shows up; Distinct and OrderBy
		// turn them into a set in enum order to compare with the four kinds.
		var kinds = Enumerable.Range(0, 200).Select(i => tile.RandomChangeOfMobTile()).Distinct().OrderBy(k => k);
		Assert.Equal(new[] { FloorTileType.Empty, FloorTileType.Mob, FloorTileType.Recovery, FloorTileType.Treasure }, kinds);
	}

	/// <summary>Mob stats and rewards grow with the level and the grade; the rewards are drawn once.</summary>
	[Fact]
	public void MobStatsAndRewards()
	{
		MobOriginalData slime = MobOriginalData.dict["slime"];
		// Level 0 keeps the original hp, level 50 raises hp, atk, def and con, and CurrentHp
		// starts at the scaled hp.
		MobData low = new MobData(slime, 0), high = new MobData(slime, 50);
		Assert.Equal((int)slime.stat.hp, (int)low.stat.hp);
		Assert.True(high.stat.hp > low.stat.hp && high.stat.atk > low.stat.atk && high.stat.def > low.stat.def && high.stat.con > low.stat.con);
		Assert.Equal((int)high.stat.hp, high.CurrentHp);
		int gold = high.GetRewardGold(), exp = high.GetRewardExp();
		// A throwaway random draw between the reads shows the rewards are drawn once and then
		// kept, not drawn again on each call.
		UnityEngine.Random.Range(0, 100);
		Assert.Equal(gold, high.GetRewardGold());
		Assert.Equal(exp, high.GetRewardExp());
		Assert.True(gold > low.GetRewardGold() && exp > low.GetRewardExp());
		Assert.True(new MobData(MobOriginalData.dict["mammoth"], 50).GetRewardGold() > gold);
	}

	/// <summary>Each party size's hit weights sum to one, back slots more; mob attacks pick targets by them.</summary>
	[Fact]
	public void HitTable()
	{
		// Checked before any tower is entered: for party sizes 1 to 5 the weights must sum to 1 to
		// four decimal places.
		GameControl game = host.game;
		for (int n = 1; n <= 5; n++)
			Assert.Equal(1f, Enumerable.Range(0, n).Sum(i => game.GetHitRatio(n, i)), 4);
		Assert.Equal(13f / 23f, game.GetHitRatio(2, 1), 4);
		EnterTower();
		Merc("merc01", 1);
		CharData back = Merc("merc02", 2);
		Assert.Equal(16f / 39f, User.GetHitRate(back), 4);
		host.Walk(19);
		foreach (CharData c in User.charData)
			c.finalStat.avoidRatio = 100;
		// The attacks all miss, but targetHit still counts each target chosen; a total of 390
		// means it holds only these picks, and the counts must rise from front to back.
		for (int i = 0; i < 390; i++)
			game.MobAttckParty();
		int[] hits = TargetTimeTest.targetHit;
		Assert.Equal(390, hits.Sum());
		Assert.True(hits[0] < hits[1] && hits[1] < hits[2]);
	}

	/// <summary>A fallen leader loses the interview: no job, the leader as before.</summary>
	[Fact]
	public void InterviewLoss()
	{
		StartInTown();
		Leader.CurrentHp = 10;
		Game.currentTargetedJob = JobData.dict["job02"];
		host.Go("interview");
		// The leader dropping to 0 ends the interview on the next pump: back in the job state, no
		// job, HP restored to 10, and the interview field hidden.
		Leader.CurrentHp = 0;
		host.Pump();
		Assert.Equal("job", host.State);
		Assert.Null((string)User.currentJob);
		Assert.Equal(10, Leader.CurrentHp);
		Assert.False(host.interviewField.gameObject.activeSelf);
	}
}
