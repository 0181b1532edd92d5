/*
 * Plays one scripted session against GameHost and prints what the screens and the saved data show.
 * It takes the save folder from the first argument or uses "save" beside the program, and notes
 * whether a saved game exists before starting. A new game goes through the intro and hero select.
 * It then buys in town, asks for an ATK blessing, enters tower01 at floor 0, walks two tiles and
 * plays them out in Play. Finally it returns to town if the hero lives, saves and prints the state
 * machine log. The host and the last shown mob are static fields shared by Main, Play and Print.
 */
using System;
using System.IO;
using UnityEngine;
using CodeStage.AntiCheat.Storage;

// The start: plays one session as the engine, the taps and the state machine would, printing what
// the screens show. A second run loads the saved game.
public static class Program
{
	static GameHost host;
	/// <summary>
	/// The mob last printed, so each new opponent's header is printed once.
	/// </summary>
	static MobData shown;

	public static int Main(string[] args)
	{
		string saveDir = args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "save");
		// The folder is set before the save check as well as in GameHost.Start.
		Application.persistentDataPath = saveDir;
		bool saved = ObscuredPrefs.HasKey("userData");
		host = GameHost.Start(saveDir);
		Console.WriteLine(saved ? "Loaded the saved game from " + saveDir : "New game (no save in " + saveDir + ")");
		Print("start");

		host.Boot();
		if (host.State == "intro")
		{
			// Presses Next until the intro's event moves the state on; each press is pumped at
			// once.
			host.Run(1);
			while (host.State == "intro")
			{
				host.intro.ButtonAct_Next();
				host.Pump();
			}
			Console.WriteLine("Hero select: " + host.charSelect.titleText.text);
			// Next then Prev prints two heroes and leaves the first one selected; Start's event
			// takes the game to town.
			host.charSelect.ButtonActNext();
			Console.WriteLine("  " + host.charSelect.charNameText.text + " | " + host.charSelect.atkText.text + " | " + host.charSelect.defText.text + " | " + host.charSelect.hpText.text);
			host.charSelect.ButtonActPrev();
			Console.WriteLine("  " + host.charSelect.charNameText.text + " | " + host.charSelect.atkText.text + " | " + host.charSelect.defText.text + " | " + host.charSelect.hpText.text);
			host.charSelect.ButtonActStart();
			host.Pump();
		}
		host.Run(0.5f);
		Print("town");

		host.food.ButtonActBuy();
		Print("bought food");
		host.potion.ButtonActBuy();
		Console.WriteLine("  potions owned: " + host.potion.potionOverlapCountText.text);
		host.blessing.ButtonActATK();
		// The ATK blessing may open a dialog; if it does, option 1 is pressed.
		Dialogue dialog = host.Top<Dialogue>();
		if (dialog != null)
		{
			Console.WriteLine("  dialog: " + dialog.titleText.text + " - " + dialog.descText.text);
			host.Press<Dialogue>(1);
		}
		Console.WriteLine("  blessing: " + host.blessingSlot.blessingNormalText.text);
		Print("temple");

		// Floor 0 is the first floor; Print shows floors counted from 1.
		host.EnterTower("tower01", 0);
		Print("entered tower01");

		// tap a path from the player's tile to the right, then walk it
		int pos = host.User.GetTowerDataPlayerPos().playerPos;
		Console.WriteLine("  path: tiles " + (pos + 1) + ", " + (pos + 2));
		host.Walk(pos + 1, pos + 2);
		Play();

		// After a death the state is "charSelect" and the hero stays there; otherwise the session
		// returns to town.
		if (host.State != "charSelect")
		{
			host.Go("town");
			host.Run(0.5f);
		}
		DataClass.Instance.SaveUserData();
		Print("back in town, saved");
		foreach (string line in host.log)
			Console.WriteLine("  fsm " + line);
		return 0;
	}

	/// <summary>Walks the path: fights each battle with taps until it ends, answers the dialogs.</summary>
	static void Play()
	{
		// Capped at 200 passes; the walk ends on the floor map, in town, or at hero select after a
		// death.
		for (int guard = 0; guard < 200 && host.State != "floor" && host.State != "town" && host.State != "charSelect"; guard++)
		{
			if (host.State == "boxInfield")
			{
				Console.WriteLine("  treasure found");
				// Treasure waits for NEXT, which is sent directly and pumped.
				host.fsm.SendEvent("NEXT");
				host.Pump();
				continue;
			}
			if (host.State == "battle")
			{
				MobSlot mob = FieldControl.Instance.mobTeam.mobSlot;
				if (mob.mobData != shown)
				{
					shown = mob.mobData;
					Console.WriteLine("  battle: " + mob.mobNameText.text + " HP " + mob.hpText.text);
				}
				// A quick resurrect dialog during battle is answered with option 1, and its
				// confirm is pressed when it shows; otherwise the loop taps once and runs 0.1
				// seconds.
				DialogueQuickResurrect dlg = host.Top<DialogueQuickResurrect>();
				if (dlg != null)
				{
					Console.WriteLine("  dialog: " + dlg.descText.text);
					host.Press<DialogueQuickResurrect>(1);
					DialogueSimple confirm = dlg.confirmDlg.GetComponent<DialogueSimple>();
					if (dlg.confirmDlg.activeSelf)
						confirm.ButtonActSelect(1);
					host.Pump();
					continue;
				}
				host.Tap();
				host.Run(0.1f);
				continue;
			}
			// Dialogs are checked in this order, and the first active one found is answered: heal
			// question yes, heal result, then portal stay.
			if (host.Top<DialogueSimpleEvent>() != null)
			{
				Console.WriteLine("  recovery tile: heal? yes");
				host.Press<DialogueSimpleEvent>(0);
				continue;
			}
			if (host.Top<DialogueSimple>() != null)
			{
				Console.WriteLine("  healed");
				host.Press<DialogueSimple>(0);
				continue;
			}
			if (host.Top<DialoguePortal>() != null)
			{
				Console.WriteLine("  town portal: stay");
				host.Press<DialoguePortal>(1);
				continue;
			}
			host.Run(0.1f);
		}
		Print("after the walk (" + host.State + ")");
		Console.WriteLine("  last battle: " + FieldControl.Instance.mobTeam.mobSlot.hpText.text + ", time left " + host.Game.Timer.ToString("0.0") + " s");
	}

	static void Print(string step)
	{
		// HUD counters and user data are printed side by side; level and floor are stored from 0
		// and printed plus one, so level 0 prints Lv 1, and a missing tower prints floor 0.
		UserData u = host.User;
		Console.WriteLine("[" + step + "] state " + host.State);
		Console.WriteLine("  HUD gold " + host.gold.goldText.Val + " dia " + host.dia.diaText.Val + " food " + host.foodSlot.foodText.Val
			+ " | user gold " + u.GoldNum + " dia " + u.DiaNum + " food " + u.FoodNum);
		if (u.charData != null && u.charData.Count > 0)
		{
			CharData leader = u.charData[0];
			TowerData tower = u.GetTowerData("tower01");
			Console.WriteLine("  leader " + leader.id + " Lv " + (leader.Level + 1) + " HP " + leader.CurrentHp + "/" + leader.finalStat.hp
				+ " | party " + u.charData.Count + " | tower01 floor " + (tower == null ? 0 : tower.currentFloorNum + 1));
		}
		LevelUp levelUp = host.objects["levelUp"].GetComponent<LevelUp>();
		if (levelUp.gameObject.activeSelf)
		{
			Console.WriteLine("  levelUp screen: " + levelUp.levelUpView.levelUpText.text);
			// An open level-up screen is printed and then closed with option 0, so Print also
			// moves the game on.
			levelUp.ButtonActSelect(0);
		}
		if (host.statEffect.gameObject.activeSelf && host.statEffect.expObj.activeSelf)
			Console.WriteLine("  pop-ups: " + host.statEffect.expText.text + ", " + host.statEffect.goldText.text);
		if (host.toaster.displayAnchor.childCount > 0)
		{
			// Only the first toast under the display anchor is printed.
			UnityEngine.UI.Text toast = host.toaster.displayAnchor.GetChild(0).GetComponentInChildren<UnityEngine.UI.Text>();
			if (toast != null)
				Console.WriteLine("  toast: " + toast.text);
		}
	}
}
