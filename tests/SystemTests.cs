/*
 * Exercises systems shared across screens: battle exp and level-ups, tower clears and best times,
 * nested pauses, the back key, the not-enough-credit dialog, HUD counters and language, purchases
 * and billing, effects and helper components. Tests steer the game through host helpers and direct
 * calls, advance time with host.Run or EngineHost.Frame, and assert on User data, component fields
 * and UI text. WinBattle finishes a battle, Back presses the back key once, and Make builds an
 * inactive object from component types.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SystemTests : TestBase
{
	void WinBattle()
	{
		// The loop sets the mob to 1 HP before each tap, so any hit ends the fight. It keeps going
		// for as long as the host stays in battle.
		while (host.State == "battle")
		{
			Mob.mobData.CurrentHp = 1;
			host.Tap();
		}
	}

	// A won battle pays exp past the curve: leader and ally level up, leftover kept, toast and levelUp screen.
	[Fact]
	public void LeaderAndAllyLevelUp()
	{
		StartInTown();
		CharData ally = new CharData(CharOriginalData.dict["merc01"], 0);
		User.charData.Add(ally);
		CharData leader = User.charData[0];
		// Deep copies keep the stats from before the battle for the gain comparisons.
		CharStat a0 = DCUtility.DeepCopy(ally.stat), l0 = DCUtility.DeepCopy(leader.stat);
		host.EnterTower("tower01", 0);
		host.Walk(19);
		Assert.Equal("battle", host.State);
		// With 13 exp, each hero passes the 10 that level 0 needs and reaches level 1 with 3 left,
		// so each gets the full reward.
		Mob.mobData.rewardExp = 13;
		PartySlot slot = FieldControl.Instance.partyTeam.GetPartySlot(ally);
		WinBattle();
		Assert.Equal(1, leader.Level);
		Assert.Equal(1, ally.Level);
		Assert.Equal(3, leader.Exp);
		Assert.Equal(3, ally.Exp);
		LevelUp screen = host.objects["levelUp"].GetComponent<LevelUp>();
		Assert.True(screen.gameObject.activeSelf);
		Assert.True(leader.stat.hp > l0.hp);
		// The levelUp screen lists the leader's gains. The ally's come as a toast reading LV 2,
		// because shown levels are one above Level.
		Assert.Contains("ATK<color=yellow>+" + (leader.stat.atk - l0.atk), screen.levelUpView.levelUpText.text);
		SimpleLevelUp toast = host.toaster.displayAnchor.GetComponentInChildren<SimpleLevelUp>();
		Assert.NotNull(toast);
		int gained = ally.stat.atk - a0.atk + ally.stat.def - a0.def + ally.stat.con - a0.con;
		Assert.True(gained > 0);
		Assert.Equal(string.Format("LV <color=lime>2</color> ATK<color=yellow>+{0}</color> DEF<color=yellow>+{1}</color> CON<color=yellow>+{2}</color>",
			ally.stat.atk - a0.atk, ally.stat.def - a0.def, ally.stat.con - a0.con), toast.levelUpText.text);
		Assert.Equal("2", slot.lvText.text);
		Assert.Equal("2", host.charSlot.lvText.text);

		// Back closes the levelUp screen. Adding exactly the exp for level 1 to 2 reopens it and
		// raises HP again.
		Back();
		Assert.False(screen.gameObject.activeSelf);
		int hp = leader.stat.hp;
		leader.Exp += Mathf.CeilToInt(host.data.appData.reqExpAtLevel.Evaluate(1));
		Assert.True(screen.gameObject.activeSelf);
		Assert.True(leader.stat.hp > hp);
	}

	// Exp for several levels at once raises each of them and keeps the rest.
	[Fact]
	public void LevelUp_SeveralLevelsAtOnce()
	{
		StartInTown();
		CharData ally = new CharData(CharOriginalData.dict["merc01"], 0);
		User.charData.Add(ally);
		int hp = ally.stat.hp;
		// Level 0 to 1 takes 10 exp and level 1 to 2 takes ceil(reqExpAtLevel(1)), so the extra 2
		// is what is left at level 2. The two level-ups add at least 6 HP together.
		ally.Exp = 10 + Mathf.CeilToInt(host.data.appData.reqExpAtLevel.Evaluate(1)) + 2;
		Assert.Equal(2, ally.Level);
		Assert.Equal(2, ally.Exp);
		Assert.True(ally.stat.hp >= hp + 6);
	}

	// The devil king on tower01's last floor: clear count and times, tower rebuilt, achievement, town, saved.
	[Fact]
	public void TowerClear()
	{
		StartInTown();
		// Floor 99 is tower01's last floor, with the devil king on tile 25.
		host.EnterTower("tower01", 99);
		int dia = User.DiaNum;
		TowerData td = User.GetTowerData("tower01");
		// Tiles 19 to 24 are emptied so that the walk meets nothing before tile 25.
		for (int i = 19; i < 25; i++)
			td.tileData[i].tileType = FloorTileType.Empty;
		host.Walk(19, 20, 21, 22, 23, 24, 25);
		Assert.Equal("battle", host.State);
		Assert.Equal(MobGradeType.DevilKing, Mob.mobData.gradeType);
		// One second passes so that the clear time is above 1 s.
		host.Run(1);
		WinBattle();
		Assert.Equal("town", host.State);
		// The clear pays 10 dia and a boss item and records a first clear with equal last and best
		// times. The tower is rebuilt at floor 0 with the player on tile 18 and a mob on tile 25
		// again.
		Assert.Equal(dia + 10, User.DiaNum);
		Assert.True(User.inventory.Last().GetOriginal().isBossItem);
		TowerRecord r = td.towerRecord;
		Assert.Equal(1, (int)r.towerClearNum);
		Assert.True(r.lastTowerClearTime > 1f);
		Assert.Equal((float)r.lastTowerClearTime, (float)r.allTimeShortestTowerClearTime);
		Assert.Equal(0f, (float)r.towerPlayTime);
		Assert.Equal(0, (int)td.currentFloorNum);
		Assert.Equal(18, (int)td.playerPos);
		Assert.Equal(FloorTileType.Mob, td.tileData[25].tileType);
		Assert.True(DCAchievementManager.Instance.GetAchieveEntityByName("tower01").isComplete);
		Assert.Equal("town", (string)User.playerPos);
		// Restart reloads from the save, so the clear count must have been written.
		Restart();
		Assert.Equal(1, (int)User.GetTowerData("tower01").towerRecord.towerClearNum);
	}

	// Best clear time: a slower clear keeps it, a faster one replaces it.
	[Fact]
	public void TowerClear_BestTimeKeepsTheFastest()
	{
		StartInTown();
		host.EnterTower("tower01", 0);
		TowerRecord r = User.GetTowerData("tower01").towerRecord;
		float[] times = { 60, 100, 30 }, best = { 60, 60, 30 };
		for (int i = 0; i < 3; i++)
		{
			User.playerPos = "tower01";
			// Clear time is towerPlayTime plus floorPlayTime: 50 + 10 = 60, then 90 + 10 = 100,
			// which is slower so the best stays 60, then 20 + 10 = 30, the new best.
			r.towerPlayTime = times[i] - 10;
			r.floorPlayTime = 10;
			host.game.PlayerDefeatTower();
			Assert.Equal(times[i], (float)r.lastTowerClearTime);
			Assert.Equal(best[i], (float)r.allTimeShortestTowerClearTime);
		}
		Assert.Equal(3, (int)r.towerClearNum);
	}

	// Nested pauses keep time stopped until the last resume; an extra resume is harmless; forced resume.
	[Fact]
	public void Pause()
	{
		// The scale in force at the first pause, 0.5, is what the last resume restores. The inner
		// pause and resume only change the depth.
		Time.timeScale = 0.5f;
		GameControl.PauseGame();
		GameControl.PauseGame();
		GameControl.ResumeGame();
		Assert.Equal(0f, Time.timeScale);
		float t = Time.time;
		// A frame at scale 0 leaves Time.time where it was.
		EngineHost.Frame();
		Assert.Equal(t, Time.time);
		GameControl.ResumeGame();
		Assert.Equal(0.5f, Time.timeScale);
		// This third resume has no pause left to end.
		GameControl.ResumeGame();
		Time.timeScale = 0.8f;
		GameControl.PauseGame();
		// ForcedResume sets the scale to 1 while a pause is still open, so time runs again. The
		// resume after it still restores 0.8 and brings the depth to 0.
		GameControl.ForcedResume();
		Assert.Equal(1f, Time.timeScale);
		EngineHost.Frame();
		Assert.True(Time.time > t);
		GameControl.ResumeGame();
		Assert.Equal(0.8f, Time.timeScale);
		Assert.Equal(0, GameControl.pauseDepth);
	}

	void Back()
	{
		// Escape stays pressed until the end of the next frame, so one Frame delivers exactly one
		// back press.
		Input.SetKeyDown(KeyCode.Escape);
		EngineHost.Frame();
		host.Pump();
	}

	// In town the back key opens the exit dialog (paused); back again resumes; exit quits and saves.
	[Fact]
	public void BackKey()
	{
		StartInTown();
		// In town, back opens Exit Game and pauses, and back again closes it and resumes.
		Back();
		Dialogue dlg = host.Top<Dialogue>();
		Assert.Equal("Exit Game", dlg.titleText.text);
		Assert.Equal(0f, Time.timeScale);
		Back();
		Assert.Null(host.Top<Dialogue>());
		Assert.Equal(1f, Time.timeScale);
		User.GoldNum = 1234;
		Back();
		// Button 0 exits with the time scale back at 1. The gold set just before is found after
		// Restart, so exiting saved.
		host.Press<Dialogue>(0);
		Assert.Equal(1f, Time.timeScale);
		Restart();
		Assert.Equal(1234, User.GoldNum);
	}

	// Back key by the topmost UI child's tag, and by state when no child takes it.
	[Fact]
	public void BackKey_ByTagAndState()
	{
		StartInTown();
		GameObject credit = host.objects["credit"];
		credit.SetActive(true);
		Application.loadedLevelName = "town";
		// An open credit panel is closed by back, and AdManager counts one time banner.
		Back();
		Assert.False(credit.activeSelf);
		Assert.Equal(1, AdManager.Instance.timeBannerCount);
		// A new topmost UI child tagged UIDontBack takes the key and nothing happens. Tagged
		// UIBackable, it lets the key reach the state, which logs town --BACK->.
		GameObject top = new GameObject("top");
		top.transform.SetParent(host.uiAnchor);
		top.tag = "UIDontBack";
		int logged = host.log.Count;
		Back();
		Assert.Null(host.Top<Dialogue>());
		top.tag = "UIBackable";
		Back();
		Assert.Equal("town --BACK->", host.log[logged]);
		// With that child hidden, back in job returns to town. With the town screen hidden too,
		// back in town opens Exit Game.
		top.SetActive(false);
		host.Go("job");
		Back();
		Assert.Equal("town", host.State);
		host.townScreen.SetActive(false);
		Back();
		Assert.Equal("Exit Game", host.Top<Dialogue>().titleText.text);
		Assert.Equal(logged + 2, host.log.Count);
	}

	// Short of gold or dia the dialog offers to buy; OK closes it, buy opens the credit screen.
	[Fact]
	public void NotEnoughCreditDialog()
	{
		StartInTown();
		User.GoldNum = 0;
		host.potion.ButtonActBuy();
		Assert.Equal("Not Enough Gold", host.Top<Dialogue>().titleText.text);
		// Button 1 only closes. Button 0 opens the credit screen and gives no dia.
		host.Press<Dialogue>(1);
		Assert.Null(host.Top<Dialogue>());
		Assert.False(host.objects["credit"].activeSelf);
		User.DiaNum = 0;
		host.blessing.ButtonActExp();
		Assert.Equal("Not Enough Dia", host.Top<Dialogue>().titleText.text);
		host.Press<Dialogue>(0);
		Assert.True(host.objects["credit"].activeSelf);
		Assert.Equal(0, User.DiaNum);
	}

	// Counters count to new values (in real time, also paused), CharSlot, blessing panel, language redraw.
	[Fact]
	public void Hud()
	{
		StartInTown();
		host.Run(1);
		Text gold = host.gold.goldText.numText;
		Assert.Equal("500", gold.text);
		// Counters run on real time, so they keep counting while paused: one step in they are
		// between 500 and 900, and after 0.5 s they read 900.
		GameControl.PauseGame();
		User.GoldNum = 900;
		User.DiaNum = 7;
		User.FoodNum = 120;
		host.Run(GameHost.Step);
		Assert.NotEqual("500", gold.text);
		Assert.NotEqual("900", gold.text);
		host.Run(0.5f);
		Assert.Equal("900", gold.text);
		Assert.Equal("7", host.dia.diaText.numText.text);
		Assert.Equal("120", host.foodSlot.foodText.numText.text);
		Assert.Equal("(-1)", host.foodSlot.consumeFoodNum.text);
		host.Run(1);
		// 0.4 is 120 food over the 300 cap.
		Assert.Equal(0.4f, host.foodSlot.foodGauge.transform.localScale.x, 3);
		GameControl.ResumeGame();
		CharData leader = User.charData[0];
		leader.CurrentHp = 30;
		leader.Exp = 5;
		Assert.Equal("30", host.charSlot.hpText.text);
		// Half gauges fit a maximum HP of 60 and the 10 exp that level 0 needs.
		Assert.Equal(0.5f, host.charSlot.hpGauge.transform.localScale.x);
		Assert.Equal(0.5f, host.charSlot.expGauge.transform.localScale.x);
		// bound again to the same leader, as each screen does, then to another: the leader no longer writes to it
		CharData ally = new CharData(CharOriginalData.dict["merc01"], 0);
		host.charSlot.Init(leader);
		host.charSlot.Init(ally);
		leader.CurrentHp = 1;
		Assert.Equal(ally.CurrentHp.ToString(), host.charSlot.hpText.text);
		Assert.True(host.blessingSlot.blessingNotExistObj.activeSelf);
		host.blessing.ButtonActATK();
		Assert.False(host.blessingSlot.blessingNotExistObj.activeSelf);
		// LocalEnable swaps its English and Korean objects when Localization.language changes, and
		// the blessing and food texts redraw in Korean.
		LocalEnable local = EngineHost.CreateSceneObject<LocalEnable>("local", host.townScreen.transform);
		Assert.True(local.englishObj.activeSelf);
		Localization.language = "korean";
		Assert.False(local.englishObj.activeSelf);
		Assert.True(local.koreanObj.activeSelf);
		Assert.Equal("*공격력+3 <color=yellow>(남은 전투 20)</color>", host.blessingSlot.blessingNormalText.text);
		Assert.Equal("식량 x50", host.food.foodText.text);
	}

	// Unpaid purchase fails with -1 and its message; a paid one is bought, consumed and reports 0.
	[Fact]
	public void Purchases()
	{
		StartInTown();
		int result = 1;
		// Unpaid, the callback gets -1 and an Android message. Paid, it gets 0, the waiting
		// message shows and the product is consumed, so it no longer counts as purchased.
		PurchaseHandler.NewPurchaseHandler("dia_10", r => result = r).PurchaseItem();
		Assert.Equal(-1, result);
		Assert.Equal("1 The item was not paid for.", AndroidMessage.lastMessage);
		AndroidInAppPurchaseManager.instance.SetProductPaidForTest("dia_10");
		PurchaseHandler.NewPurchaseHandler("dia_10", r => result = r).PurchaseItem();
		Assert.Equal(0, result);
		Assert.True(host.objects["waitingMsg"].activeSelf);
		Assert.False(AndroidInAppPurchaseManager.instance.inventory.IsProductPurchased("dia_10"));
		// The handler removes itself within a frame.
		EngineHost.Frame();
		Assert.Null(Object.FindObjectOfType<PurchaseHandler>());
	}

	// BillingManager connects on Start; the product list a frame later reports paid items not yet received.
	[Fact]
	public void Billing_ReportsUnreceivedPurchases()
	{
		AndroidInAppPurchaseManager.instance.SetProductPaidForTest("dia_55");
		EngineHost.CreateSceneObject<BillingManager>("billing");
		// Nothing is reported until the first frame runs Start. Then the paid but unreceived
		// dia_55 gets state -1, and the message counts one such item.
		Assert.Null(AndroidMessage.lastMessage);
		EngineHost.Frame();
		Assert.True(BillingManager.isInited);
		Assert.Equal(-1, (int)host.data.appData.GetDiaItemById("dia_55").state);
		Assert.Equal(0, (int)host.data.appData.GetDiaItemById("dia_10").state);
		Assert.Contains("( 1 )", AndroidMessage.lastMessage);
	}

	GameObject Make(params System.Type[] types)
	{
		// Components are added while the object is inactive. Callers set fields first and then
		// activate it.
		GameObject g = new GameObject("made");
		g.SetActive(false);
		foreach (System.Type t in types)
			g.AddComponent(t);
		return g;
	}

	// Field parallax and wrap, pointer blink in real time, hit lines, damage totals, balloon.
	[Fact]
	public void Effects()
	{
		StartInTown();
		host.EnterTower("tower01", 0);
		host.Walk(19);
		FieldBGMoveAnim bg = FieldControl.Instance.bgAnim;
		// The layers scroll at different speeds: after 0.55 s the background is at -5/12 and the
		// foreground at -5/3, four times as far.
		host.Run(0.25f);
		Assert.InRange(bg.fwdAnchor.localPosition.x, -1.6f, -0.01f);
		host.Run(0.3f);
		Assert.Equal(-5f / 12, bg.bgAnchor.localPosition.x, 3);
		Assert.Equal(-5f / 3, bg.fwdAnchor.localPosition.x, 3);
		// AnimBG(7) moves the background to -1. The foreground's 4 units wrap modulo 100/48,
		// ending near -1.92.
		bg.AnimBG(7);
		host.Run(1.1f);
		Assert.Equal(-1f, bg.bgAnchor.localPosition.x, 3);
		Assert.Equal(-(4f % (100f / 48)), bg.fwdAnchor.localPosition.x, 3);

		ButtonPointAnim point = EngineHost.CreateSceneObject<ButtonPointAnim>("point");
		// While paused the pointer still moves on real time: it is at rest at 0.4 s and shifted by
		// 4 at 0.8 s.
		GameControl.PauseGame();
		host.Run(0.4f);
		Assert.Equal(0f, point.pointObject.anchoredPosition.x);
		host.Run(0.4f);
		Assert.Equal(4f, point.pointObject.anchoredPosition.x);
		GameControl.ResumeGame();

		HitLine line = ((GameObject)Object.Instantiate(host.prefabs["hitLine"])).GetComponent<HitLine>();
		// The angle follows the target: (3, 4) gives 53.13 degrees and (6, -8) gives -53.13. After
		// 0.3 s each x scale has grown to its length, 5 and 10, while the unused third anchor
		// stays at zero.
		line.Init(Vector3.zero, new Vector3(3, 4, 0), Color.red);
		Assert.Equal(53.13f, line.anchor[0].transform.localEulerAngles.z, 2);
		Assert.Equal(Color.red, line.anchor[0].color);
		Assert.Equal(Vector3.zero, line.anchor[1].transform.localScale);
		line.Add(Vector3.zero, new Vector3(6, -8, 0), Color.blue);
		Assert.Equal(-53.13f, line.anchor[1].transform.localEulerAngles.z, 2);
		host.Run(0.3f);
		Assert.Equal(5f, line.anchor[0].transform.localScale.x, 3);
		Assert.Equal(10f, line.anchor[1].transform.localScale.x, 3);
		Assert.Equal(Vector3.zero, line.anchor[2].transform.localScale);

		DamageNum num = ((GameObject)Object.Instantiate(host.prefabs["damageNum"])).GetComponent<DamageNum>();
		// Add sums onto the shown number (5 + 7 = 12), and Init starts over.
		num.Init(5);
		num.Add(7);
		Assert.Equal("12", num.damageNumText.text);
		num.Init(3);
		Assert.Equal("3", num.damageNumText.text);
		WordBalloon balloon = ((GameObject)Object.Instantiate(host.prefabs["wordBalloon"])).GetComponent<WordBalloon>();
		balloon.Init("hi", Color.black, Color.white);
		Assert.Equal("hi", balloon.dialogueText.text);
		Assert.Equal(Color.black, balloon.dialogueText.color);
		Assert.Equal(Color.white, balloon.balloonImage.color);
	}

	// Screen fit and placement, the SA buttons, the rate prompt after 60 s, level load end.
	[Fact]
	public void Helpers()
	{
		StartInTown();
		// The placements below fit a camera half height of 10 on the 720 by 1280 screen, a view
		// 11.25 wide. fit is scaled to 1.125, while scaleDownOnly keeps keep at 1.
		GameObject fit = Make(typeof(SpriteRenderer), typeof(XScaleModifayer));
		GameObject keep = Make(typeof(SpriteRenderer), typeof(XScaleModifayer));
		fit.GetComponent<SpriteRenderer>().sprite = keep.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("x");
		keep.GetComponent<XScaleModifayer>().scaleDownOnly = true;
		fit.SetActive(true);
		keep.SetActive(true);
		host.Run(0.1f);
		Assert.Equal(1.125f, fit.transform.localScale.x, 3);
		Assert.Equal(1f, keep.transform.localScale.x);
		// UpperRight is the corner (5.625, 10). LowerLeft with a 64-pixel offset is 1 unit in from
		// (-5.625, -10), since 1280 px over 20 units is 64 px a unit.
		fit.ScreenPlacement(ScreenPosition.UpperRight);
		Assert.Equal(new Vector3(5.625f, 10, 0), fit.transform.position);
		keep.transform.ScreenPlacement(ScreenPosition.LowerLeft, new Vector2(64, 64));
		Assert.Equal(new Vector3(-4.625f, -9, 0), keep.transform.position);

		// Clicking one button opens the url. Clicking the other calls MethodName on Reciver, which
		// opens saveLoad.
		GameObject url = Make(typeof(DefaultPreviewButton), typeof(SAOpenUrlOnClick));
		url.GetComponent<SAOpenUrlOnClick>().url = "http://example.com";
		url.SetActive(true);
		url.SendMessage("OnClick");
		Assert.Equal("http://example.com", Application.lastOpenedURL);
		GameObject send = Make(typeof(DefaultPreviewButton), typeof(SASendMessageOnClick));
		send.GetComponent<SASendMessageOnClick>().Reciver = new GameObject("r", typeof(SaveLoadShortcut));
		send.GetComponent<SASendMessageOnClick>().MethodName = "ButtonActSaveLoad";
		send.SetActive(true);
		send.GetComponent<DefaultPreviewButton>().dispatch("click");
		Assert.True(host.objects["saveLoad"].activeSelf);

		Application.loadedLevelName = "title";
		// Only one SA_BackButton survives, the second removing itself. Its renderer is hidden on
		// the title level and its collider enabled in town. A click loads title and raises
		// OnLevelLoadEnd once.
		GameObject back = Make(typeof(SpriteRenderer), typeof(BoxCollider), typeof(SA_BackButton));
		back.SetActive(true);
		GameObject back2 = Make(typeof(SpriteRenderer), typeof(BoxCollider), typeof(SA_BackButton));
		back2.SetActive(true);
		host.Run(0.1f);
		Assert.True(back2 == null);
		Assert.False(back.GetComponent<Renderer>().enabled);
		Application.loadedLevelName = "town";
		host.Run(0.1f);
		Assert.True(back.GetComponent<Collider>().enabled);
		int loaded = 0;
		host.game.OnLevelLoadEnd.OnAction += () => loaded++;
		back.SendMessage("OnClick");
		Assert.Equal("title", Application.loadedLevelName);
		Assert.Equal(1, loaded);

		// The rate prompt comes on entering town only after 60 s: at 59 s there is nothing, and
		// one more second brings it once.
		EngineHost.Frame(59f);
		host.Go("town");
		Assert.Equal(0, SocialManager.Instance.ratePopCount);
		EngineHost.Frame(1f);
		host.Go("town");
		Assert.Equal(1, SocialManager.Instance.ratePopCount);
	}
}
