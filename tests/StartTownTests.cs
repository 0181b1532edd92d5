/*
 * Drives the start of a run and the town through the hosted game: booting and the single
 * GameControl, saving and reloading, the intro, hero choice and unlocking, the food, heal, potion,
 * blessing and investment shops, cost rules, town level-ups and rebirth. Each test works through
 * button handlers, host.Run for time, host.Press for dialog buttons and host.Go for states, then
 * checks User fields, UI texts and host.State. Dlg, Toasted and Saved read the topmost dialog, the
 * toast texts and the stored save, and Tower puts a tower with a built floor straight into User.
 */
using System.Linq;
using CodeStage.AntiCheat.Storage;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StartTownTests : TestBase
{
	Dialogue Dlg()
	{
		// Gives the topmost open Dialogue, or null when none is open, which the asserts after
		// refusals rely on.
		return host.Top<Dialogue>();
	}

	bool Toasted(string text)
	{
		// Inactive children are searched too, so a toast still counts after it has been hidden,
		// and the text must match whole.
		return host.toaster.GetComponentsInChildren<Text>(true).Any(t => t.text == text);
	}

	JsonData Saved()
	{
		// Parses the JSON kept in ObscuredPrefs under userData, so a check on it shows the value
		// reached the save and did not only change in memory.
		return JsonMapper.ToObject(ObscuredPrefs.GetString("userData"));
	}

	TowerData Tower(string id, int floor)
	{
		// Registers the tower in User by hand: the given floor is built, and the player stands on
		// tile 5. The id must be a key of TowerOriginalData.dict.
		TowerData td = new TowerData(TowerOriginalData.dict[id]);
		User.towerData.Add(td);
		td.BuildNewFloor(floor);
		td.currentFloorNum = floor;
		td.playerPos = 5;
		return td;
	}

	/// <summary>Data files and a new user load; one GameControl survives; a bad save starts anew.</summary>
	[Fact]
	public void Start()
	{
		Assert.Equal(4, CharOriginalData.playerableList.Count);
		Assert.Equal(3, TowerOriginalData.list.Count);
		Assert.Equal((int)host.data.appData.miniumStartGold, User.GoldNum);
		Assert.Equal(10, User.DiaNum);
		Assert.Equal(200, User.FoodNum);
		Assert.Equal("town", (string)User.playerPos);
		Assert.Empty(User.charData);
		host.Boot();
		Assert.Equal("intro", host.State);

		// A second GameControl made while one exists removes itself within a frame, and Instance
		// stays the host's game.
		GameControl second = EngineHost.CreateSceneObject<GameControl>("gameControl2");
		EngineHost.Frame();
		Assert.True(second == null);
		Assert.Same(host.game, GameControl.Instance);
		// Without a StartScene-tagged object and with Instance cleared, a new GameControl still
		// removes itself and does not take Instance.
		GameObject.FindGameObjectWithTag("StartScene").tag = "Untagged";
		GameControl.Instance = null;
		GameControl third = EngineHost.CreateSceneObject<GameControl>("gameControl3");
		EngineHost.Frame();
		Assert.True(third == null);
		Assert.Null(GameControl.Instance);
	}

	/// <summary>A save in a tower loads back field for field and boots into the tower.</summary>
	[Fact]
	public void SaveAndLoad()
	{
		StartInTown();
		CharData leader = User.charData[0];
		// Level 0 needs 10 exp (see LevelUp_SeveralLevelsAtOnce), so Exp 10 gives Level 1 with
		// nothing left over, which the reload checks.
		leader.Exp = 10;
		leader.atkItem = new ItemData(ItemOriginalData.dict["sword01"], 2, ItemGradeType.Common);
		leader.CurrentHp = 9;
		host.potion.ButtonActBuy();
		CharData merc = new CharData(CharOriginalData.dict["merc01"], 3);
		merc.formationPos = 1;
		User.charData.Add(merc);
		User.GoldNum = 1234;
		User.DiaNum = 56;
		User.FoodNum = 123;
		User.townData.templeLevel = 4;
		User.townData.shopExp = 9;
		User.SetFlag("test", 7);
		// Entering tower01 at floor 2 moves playerPos into the tower, which makes the later Boot
		// land on the floor screen.
		host.EnterTower("tower01", 2);
		TowerData td = User.GetTowerData("tower01");
		td.towerRecord.towerClearNum = 2;
		td.towerRecord.towerPlayTime = 12.5f;
		// This JSON is taken before saving. After Restart the reloaded User must serialize to the
		// same string.
		string saved = JsonMapper.ToJson(User);
		DataClass.Instance.SaveUserData();

		Restart();
		Assert.Equal(saved, JsonMapper.ToJson(User));
		Assert.Equal(2, User.charData.Count);
		Assert.Equal(1, User.charData[0].Level);
		Assert.Equal(9, User.charData[0].CurrentHp);
		Assert.Equal("sword01", User.charData[0].atkItem.id);
		Assert.Equal(3, User.charData[1].Level);
		Assert.Equal(1, (int)User.GetItemDataById("potion01").overlapCount);
		Assert.Equal(4, User.townData.TempleLevel);
		Assert.Equal(7, User.GetFlag("test"));
		host.Boot();
		Assert.Equal("floor", host.State);
		TowerData loaded = User.GetTowerDataPlayerPos();
		Assert.Equal(2, (int)loaded.currentFloorNum);
		// A built floor holds 45 tiles.
		Assert.Equal(45, loaded.tileData.Count);
		Assert.Equal(2, (int)loaded.towerRecord.towerClearNum);
	}

	/// <summary>A save in town sends TOWN.</summary>
	[Fact]
	public void LoadSendsTownUnlessInATower()
	{
		StartInTown();
		DataClass.Instance.SaveUserData();
		Restart();
		host.Boot();
		// The first log entry is the load transition. It is TOWN because playerPos is town.
		Assert.Equal("load --TOWN->", host.log[0]);
		Assert.Equal("town", host.State);
	}

	/// <summary>Slides move on the timer or a tap; on p4 the next step sends START.</summary>
	[Fact]
	public void IntroSlides()
	{
		host.Boot();
		Animator anim = host.intro.anim;
		// A slide lasts about 3 s: it is still p1 at 2.9 s and p2 0.2 s later.
		host.Run(2.9f);
		Assert.Equal("p1", anim.CurrentState);
		host.Run(0.2f);
		Assert.Equal("p2", anim.CurrentState);
		// A tap advances at once and restarts the slide timer, so p3 again lasts the full 3 s.
		host.intro.ButtonAct_Next();
		Assert.Equal("p3", anim.CurrentState);
		host.Run(2.9f);
		Assert.Equal("p3", anim.CurrentState);
		host.Run(0.2f);
		Assert.Equal("p4", anim.CurrentState);
		host.Run(3.1f);
		Assert.Equal("charSelect", host.State);
	}

	/// <summary>Paging wraps to the locked hero; short of dia the unlock is refused, paid it opens.</summary>
	[Fact]
	public void HeroSelect()
	{
		host.Boot();
		host.Go("charSelect");
		CharSelect cs = host.charSelect;
		// Run 1 shows the first hero (ATK 12, HP 60) and no rebirth bonus picker.
		Assert.Equal("Choose your hero (run 1)", cs.titleText.text);
		Assert.Equal("ATK : 12", cs.atkText.text);
		Assert.Equal("HP : 60", cs.hpText.text);
		Assert.False(cs.bonusSelectObj.activeSelf);
		// Next goes to the second hero (ATK 15). Two Prevs pass the first hero and wrap to the
		// last, the locked hero04 with ATK 18, whose Start is disabled.
		cs.ButtonActNext();
		Assert.Equal("ATK : 15", cs.atkText.text);
		cs.ButtonActPrev();
		cs.ButtonActPrev();
		Assert.Equal("ATK : 18", cs.atkText.text);
		Assert.True(cs.lockObject.activeSelf);
		Assert.False(cs.startBtn.interactable);

		// Button 0 of the unlock dialog pays. At 10 dia the payment is refused with the Not Enough
		// Dia dialog, and nothing changes.
		cs.ButtonActUnlock();
		Assert.Contains("Clear", host.Top<DialogueUnlock>().messageText.text);
		host.Press<DialogueUnlock>(0);
		Assert.Equal("Not Enough Dia", Dlg().titleText.text);
		Assert.Equal(10, User.DiaNum);
		Assert.True(cs.lockObject.activeSelf);
		host.Press<Dialogue>(1);

		// At 40 dia the unlock costs 30, leaving 10. It records hero04 as unlocked and enables
		// Start, and starting makes hero04 the leader in town.
		User.DiaNum = 40;
		cs.ButtonActUnlock();
		host.Press<DialogueUnlock>(0);
		Assert.Equal(10, User.DiaNum);
		Assert.True(User.IsUnlockedObj("hero04"));
		Assert.False(cs.lockObject.activeSelf);
		Assert.True(cs.startBtn.interactable);
		cs.ButtonActStart();
		host.Pump();
		Assert.Equal("town", host.State);
		Assert.Equal("hero04", User.charData[0].id);
	}

	/// <summary>The locked hero opens without paying once its tower has been cleared.</summary>
	[Fact]
	public void HeroUnlockedByCondition()
	{
		Assert.False(CharOriginalData.dict["hero04"].unlockCond.IsUnlockAvailable());
		// One recorded clear of tower01 meets hero04's condition.
		Tower("tower01", 0).towerRecord.towerClearNum = 1;
		host.Boot();
		host.Go("charSelect");
		host.charSelect.ButtonActPrev();
		Assert.False(host.charSelect.lockObject.activeSelf);
		Assert.True(host.charSelect.startBtn.interactable);
		// A hero opened by its condition is playable without being stored as an unlocked object,
		// unlike a paid unlock.
		Assert.False(User.IsUnlockedObj("hero04"));
	}

	/// <summary>Food for gold, invested and saved; refused at 300; short of gold the dialog.</summary>
	[Fact]
	public void FoodShop()
	{
		StartInTown();
		// One purchase trades 100 gold for 50 food (500 to 400 gold, 200 to 250 food) and gives 2
		// temple exp. The save and the counter already show 250.
		host.food.ButtonActBuy();
		Assert.Equal(400, User.GoldNum);
		Assert.Equal(250, User.FoodNum);
		Assert.Equal(2, User.townData.TempleExp);
		Assert.Equal(250, (int)Saved()["foodNum"]);
		Assert.Equal(250, host.foodSlot.foodText.Val);
		Assert.True(Toasted("You bought food."));
		// The second purchase fills the bag to its cap of 300.
		host.food.ButtonActBuy();
		Assert.Equal(300, User.FoodNum);
		host.Run(4);
		// At 300 food the purchase is refused with a toast, no gold is taken and no dialog opens.
		host.food.ButtonActBuy();
		Assert.Equal(300, User.GoldNum);
		Assert.True(Toasted("Your food bag is full."));
		Assert.Null(Dlg());

		// 99 gold is one short of the 100 price, so the dialog opens and food stays at 100.
		User.FoodNum = 100;
		User.GoldNum = 99;
		host.food.ButtonActBuy();
		Assert.Equal(100, User.FoodNum);
		Assert.Equal("Not Enough Gold", Dlg().titleText.text);
	}

	/// <summary>Heals every hero for the cost times the party; all full it is refused.</summary>
	[Fact]
	public void Heal()
	{
		StartInTown();
		// With everyone at full HP the heal is refused with a toast and costs nothing.
		host.heal.ButtonActBuy();
		Assert.Equal(500, User.GoldNum);
		Assert.True(Toasted("Everyone is already at full health."));

		CharData merc = new CharData(CharOriginalData.dict["merc01"], 0);
		merc.formationPos = 1;
		User.charData.Add(merc);
		// merc02 starts at 0 HP, and the later check covers it too, so a hero at 0 HP is healed as
		// well.
		User.charData.Add(new CharData(CharOriginalData.dict["merc02"], 0) { formationPos = 2, CurrentHp = 0 });
		// Leaving for job and coming back re-enters town after the party changed.
		host.Go("job");
		host.Go("town");
		User.charData[0].CurrentHp = 1;
		merc.CurrentHp = 1;
		host.heal.ButtonActBuy();
		// The one heal costs 60 here (500 to 440) and adds 2 temple exp.
		Assert.Equal(440, User.GoldNum);
		Assert.All(User.charData, c => Assert.Equal((int)c.finalStat.hp, c.CurrentHp));
		Assert.Equal(2, User.townData.TempleExp);
	}

	/// <summary>The first potion makes a stack, the next adds to it; the count is shown.</summary>
	[Fact]
	public void PotionShop()
	{
		StartInTown();
		Assert.Equal("0", host.potion.potionOverlapCountText.text);
		host.potion.ButtonActBuy();
		Assert.Equal("1", host.potion.potionOverlapCountText.text);
		host.potion.ButtonActBuy();
		// Two potions at 50 gold each share one inventory entry with overlapCount 2.
		Assert.Equal(400, User.GoldNum);
		Assert.Equal("2", host.potion.potionOverlapCountText.text);
		Assert.Equal(1, User.ItemCount(ItemCategory.Potion));
		Assert.Equal(2, (int)User.GetItemDataById("potion01").overlapCount);
		Assert.Equal(2, User.townData.TempleExp);
	}

	/// <summary>Stat and special blessings, replacing asks first, shown in battle, counted down.</summary>
	[Fact]
	public void TempleBlessings()
	{
		StartInTown();
		Assert.Contains("ATK+3", host.blessing.atkBlessingText.text);
		// The ATK blessing costs 200 gold (500 to 300) and lasts 20 battles.
		host.blessing.ButtonActATK();
		Assert.Equal(300, User.GoldNum);
		Assert.Equal(BlessingType.ATK, User.blessingNormal.type);
		Assert.Equal(20, User.blessingNormal.RemainTurn);
		Assert.Contains("ATK+3", host.Top<DialogueBlessing>().blessingText.text);
		Assert.StartsWith("*ATK+3", host.blessingSlot.blessingNormalText.text);
		// UpdateFinalStat folds the blessing into finalStat, so atk reads 15 with the +3 included.
		User.charData[0].UpdateFinalStat();
		Assert.Equal(15, (int)User.charData[0].finalStat.atk);

		// A second stat blessing asks first. Button 1 declines and keeps ATK, and button 0
		// replaces it and charges another 200 gold.
		host.blessing.ButtonActDEF();
		Assert.Equal("A blessing is already active. Replace it?", Dlg().descText.text);
		host.Press<Dialogue>(1);
		Assert.Equal(BlessingType.ATK, User.blessingNormal.type);
		host.blessing.ButtonActDEF();
		host.Press<Dialogue>(0);
		Assert.Equal(BlessingType.DEF, User.blessingNormal.type);
		Assert.Equal(100, User.GoldNum);

		// The EXP blessing is paid in dia (10 to 1) and is held apart from the stat blessing. Its
		// value 2 shows as x2.
		host.blessing.ButtonActExp();
		Assert.Equal(1, User.DiaNum);
		Assert.Equal(2, (int)User.blessingSpecial.val);
		Assert.StartsWith("*EXP", host.blessingSlot.blessingSpecialText.text);
		Assert.Contains("x2", host.blessingSlot.blessingSpecialText.text);

		// In tower01 the first step, onto tile 19, starts a battle whose status panel shows the
		// DEF blessing.
		User.playerPos = "tower01";
		host.Go("tower");
		host.Walk(19);
		Assert.Equal("battle", host.State);
		Assert.StartsWith("DEF+", host.statEffect.blessingNormalText.text);
		// Retreating ends one battle. The stat blessing drops from 20 to 19, and the special one,
		// on its last turn, is cleared to None.
		User.blessingSpecial.RemainTurn = 1;
		host.game.PlayerRetreat();
		host.Pump();
		Assert.Equal(19, User.blessingNormal.RemainTurn);
		Assert.Equal(BlessingType.None, User.blessingSpecial.type);
	}

	/// <summary>Investing pays the price, the temple levels with a toast and achievements; short: dialog.</summary>
	[Fact]
	public void Investment()
	{
		StartInTown();
		TownData town = User.townData;
		// The first investment costs 60 gold and gives 3 of the 20 exp needed. Shown levels are
		// one above TempleLevel, so level 0 reads Lv 1.
		Assert.Equal("60", host.invest.investCost.amountText.text);
		host.invest.ButtonAct_Invest();
		Assert.Equal(440, User.GoldNum);
		Assert.Equal(3, town.TempleExp);
		Assert.Equal("3/20 (Lv 1)", host.Top<DialogueInvestResult>().descText.text);
		Assert.Equal(1, DCAchievementManager.Instance.GetAchieveEntityByName("investTemple").Count);
		// The result dialog closes by itself within 2.5 s.
		host.Run(2.5f);
		Assert.Null(host.Top<DialogueInvestResult>());

		// From level 9 with 130 exp, one investment costs 411 (500 to 89) and reaches level 10
		// with 10 of the next 150 exp. The next cost becomes 450, the toast reads Lv 11 and
		// templeLv10 completes.
		town.templeLevel = 9;
		town.templeExp = 130;
		User.GoldNum = 500;
		host.invest.ButtonAct_Invest();
		Assert.Equal(89, User.GoldNum);
		Assert.Equal(10, town.TempleLevel);
		Assert.Equal("10/150 (Lv 11)", host.Top<DialogueInvestResult>().descText.text);
		Assert.Equal("450", host.invest.investCost.amountText.text);
		Assert.True(Toasted("Temple reached Lv 11!"));
		Assert.True(DCAchievementManager.Instance.GetAchieveEntityByName("templeLv10").isComplete);

		// 89 gold is short of 450, so the dialog opens and the gold is unchanged.
		host.invest.ButtonAct_Invest();
		Assert.Equal(89, User.GoldNum);
		Assert.Equal("Not Enough Gold", Dlg().titleText.text);
	}

	/// <summary>Cost checks, payments and gains per type; investing gives exp by type.</summary>
	[Fact]
	public void CostRules()
	{
		StartInTown();
		User.GoldNum = 100;
		User.DiaNum = 5;
		DCCost na = new DCCost(DCCostType.notAvailable, 0), free = new DCCost(DCCostType.free, 50);
		// notAvailable is never payable. free is payable and charges nothing, so all 100 gold is
		// left for the next payment.
		Assert.False(User.IsExistCost(na) || User.ConsumeCost(na));
		Assert.True(User.IsExistCost(free) && User.ConsumeCost(free));
		Assert.True(User.ConsumeCost(new DCCost(DCCostType.gold, 100)));
		// At 0 gold a cost of 1 fails both the check and the payment. Dia 6 fails against 5, and
		// dia 5 empties it.
		Assert.False(User.IsExistCost(new DCCost(DCCostType.gold, 1)) || User.ConsumeCost(new DCCost(DCCostType.gold, 1)));
		Assert.False(User.ConsumeCost(new DCCost(DCCostType.dia, 6)));
		Assert.True(User.ConsumeCost(new DCCost(DCCostType.dia, 5)));
		Assert.Equal(0, User.GoldNum + User.DiaNum);
		// AddCost accepts null, free and notAvailable without adding anything. Only the gold and
		// dia costs add.
		User.AddCost(null);
		User.AddCost(free);
		User.AddCost(na);
		User.AddCost(new DCCost(DCCostType.gold, 7));
		User.AddCost(new DCCost(DCCostType.dia, 3));
		Assert.Equal(7, User.GoldNum);
		Assert.Equal(3, User.DiaNum);

		TownData town = User.townData;
		// At level 100 investing adds exp but raises no level: the three temple investments total
		// 85 exp, the shop dia investment with factor 0.5 gives 80, and 50 gold to the merc gives
		// 1.
		town.templeLevel = town.shopLevel = town.mercLevel = 100;
		town.InvestTemple(new DCCost(DCCostType.dia, 1));
		town.InvestTemple(new DCCost(DCCostType.gold, 101), 2);
		town.InvestTemple(free);
		town.InvestShop(new DCCost(DCCostType.dia, 2), 0.5f);
		town.InvestMerc(new DCCost(DCCostType.gold, 50));
		Assert.Equal(85, town.TempleExp);
		Assert.Equal(80, town.ShopExp);
		Assert.Equal(1, town.MercExp);
		Assert.Equal(100, town.TempleLevel);
	}

	/// <summary>Shop and merc levels raise their toast and achievements like the temple.</summary>
	[Fact]
	public void ShopAndMercLevelUp()
	{
		StartInTown();
		TownData town = User.townData;
		town.shopLevel = town.mercLevel = 9;
		// From level 9, each dia investment of 2 crosses into level 10. The shop keeps 23 exp
		// over, both Lv10 achievements complete, and two level-up toasts appear.
		town.InvestShop(new DCCost(DCCostType.dia, 2));
		town.InvestMerc(new DCCost(DCCostType.dia, 2));
		Assert.Equal(10, town.ShopLevel);
		Assert.Equal(10, town.MercLevel);
		Assert.Equal(23, town.ShopExp);
		Assert.True(DCAchievementManager.Instance.GetAchieveEntityByName("hellStallLv10").isComplete);
		Assert.True(DCAchievementManager.Instance.GetAchieveEntityByName("mercenaryLv10").isComplete);
		Assert.Equal(2, host.toaster.GetComponentsInChildren<MsgTownLvUp>(true).Length);
	}

	/// <summary>At level 100 rebirth is paid, the leader's items go to the inventory, towers rebuild, a bonus must be picked.</summary>
	[Fact]
	public void Rebirth()
	{
		StartInTown();
		CharData leader = User.charData[0];
		ItemData sword = new ItemData(ItemOriginalData.dict["sword01"], 0, ItemGradeType.Common);
		ItemData armor = new ItemData(ItemOriginalData.dict["armor01"], 0, ItemGradeType.Common);
		leader.atkItem = sword;
		leader.defItem = armor;
		// tower01 at floor 3 with play time and two clears, to show what rebirth resets and what
		// it keeps.
		TowerData td = Tower("tower01", 3);
		td.towerRecord.towerPlayTime = 9f;
		td.towerRecord.towerClearNum = 2;
		Assert.False(host.templeReborn.rebirthButton.interactable);
		// Rebirth opens only at stored level 99, shown as 100.
		leader.Level = 99;
		Assert.True(host.templeReborn.rebirthButton.interactable);

		// At 10 dia the 30-dia rebirth is refused, and at 40 it is paid down to 10.
		host.templeReborn.ButtonAct_Rebirth();
		Assert.Equal("Not Enough Dia", Dlg().titleText.text);
		host.Press<Dialogue>(1);
		User.DiaNum = 40;
		host.templeReborn.ButtonAct_Rebirth();
		host.Press<DialogueReborn>(0);
		Assert.Equal(10, User.DiaNum);
		// Rebirth goes to charSelect and unequips into the inventory. It rebuilds the tower at
		// floor 0 with the player on the down stair at tile 18, clears play time, keeps the clear
		// count and counts one rebirth.
		Assert.Equal("charSelect", host.State);
		Assert.Contains(sword, User.inventory);
		Assert.Contains(armor, User.inventory);
		Assert.Null(leader.atkItem);
		Assert.Null(leader.defItem);
		Assert.Equal(0, (int)td.currentFloorNum);
		Assert.Equal(18, (int)td.playerPos);
		Assert.Equal(FloorTileType.DownStair, td.tileData[18].tileType);
		Assert.Equal(0f, (float)td.towerRecord.towerPlayTime);
		Assert.Equal(2, (int)td.towerRecord.towerClearNum);
		Assert.Equal(1, (int)User.gameRecord.rebornNum);
		Assert.True(DCAchievementManager.Instance.GetAchieveEntityByName("reborn").isComplete);

		Assert.True(host.reborn.rebornButton.interactable);
		// The reborn button works once: it disables itself and plays out.
		host.reborn.ButtonActReborn();
		Assert.False(host.reborn.rebornButton.interactable);
		Assert.Equal("out", host.reborn.anim.CurrentState);

		CharSelect cs = host.charSelect;
		// Run 2 needs a bonus choice before Start is enabled. Bonus 1 lifts ATK to 15.
		Assert.Equal("Choose your hero (run 2)", cs.titleText.text);
		Assert.True(cs.bonusSelectObj.activeSelf);
		Assert.True(cs.rebornMark[0].activeSelf);
		Assert.False(cs.startBtn.interactable);
		cs.ButtonActBonusSelect(1);
		Assert.True(cs.startBtn.interactable);
		Assert.Contains("ATK : 15", cs.atkText.text);
		cs.ButtonActStart();
		host.Pump();
		Assert.Equal("town", host.State);
		// The new leader starts at level 0 with the bonus in its base stat and no items.
		Assert.Equal(0, User.charData[0].Level);
		Assert.Equal(15, (int)User.charData[0].stat.atk);
		Assert.Null(User.charData[0].atkItem);

		// A second rebirth enables the reborn button again.
		User.charData[0].Level = 99;
		User.DiaNum = 40;
		host.templeReborn.ButtonAct_Rebirth();
		host.Press<DialogueReborn>(0);
		Assert.True(host.reborn.rebornButton.interactable);
	}
}
