/*
 * Central game-flow controller: a single scene-persistent instance that turns PlayMaker FSM states
 * into changes to the shared save data (DataClass.Instance.userData), the per-session state
 * (gameData) and the tuning values (appData). Static pause helpers keep a nesting depth so that
 * stacked pauses restore the original time scale only once. Tower methods create floors, move the
 * player between tiles and floors, and record clear times. Battle methods build the mob swarm,
 * roll hits, misses and criticals, and send WIN, LOSE, TIMEOVER or RETREAT back to the FSM. Update
 * maps the Escape key onto the topmost active UI layer, or onto an exit dialogue.
 */
using UnityEngine;
using System.Collections.Generic;
using PathologicalGames;

public class GameControl : MonoBehaviour {

	/// <summary>
	/// Set by the first Awake that passes the start-scene check; any later copy destroys itself
	/// instead of replacing it.
	/// </summary>
	public static GameControl Instance = null;

	public static GameObject activeDialogue;

	#region rebirth
	/// <summary>
	/// Event sink for the flow: methods send names such as "TOWN", "TOWER", "WIN", "LOSE", "BACK"
	/// and "NEXT" to this machine, and PlayerRetreat and Update read its active state name.
	/// </summary>
	public PlayMakerFSM fsm;

    /// <summary>
    /// Passes the rating request on to SocialManager, but only after more than 60 seconds of real
    /// time since startup, and only if that manager exists.
    /// </summary>
    public void RatePop()
    {
        if (Time.realtimeSinceStartup > 60)
        {
            if (SocialManager.Instance != null)
                SocialManager.Instance.RatePop();
        }
    }
    #endregion

    #region scene control

    #endregion
    #region pauseControl
    /// <summary>
    /// Counts nested PauseGame calls still open, so that only the final ResumeGame restores time.
    /// </summary>
    static public int pauseDepth;
	static public float backupTimeScale;
	/// <summary>
	/// Saves the time scale only on the first, outermost pause. Example: timeScale 1, two PauseGame
	/// calls give depth 2 with backup 1; the first ResumeGame leaves depth 1 and time stays
	/// stopped, and the second restores 1.
	/// </summary>
	static public void PauseGame(){

		if(pauseDepth == 0){
			backupTimeScale = Time.timeScale;
		}
		pauseDepth ++;
		Time.timeScale = 0;
	}

	static public void ResumeGame(){

		// Clamped at zero, so an extra ResumeGame cannot push the depth negative and unbalance
		// later pauses.
		pauseDepth --;
		if(pauseDepth<0){
			pauseDepth = 0;
		}

		if(pauseDepth <= 0){
			Time.timeScale = backupTimeScale;
		}
	}

	/// <summary>
	/// Sets time back to normal speed directly and leaves pauseDepth and backupTimeScale as they
	/// are.
	/// </summary>
	static public void ForcedResume(){
		Time.timeScale = 1;
	}

	#endregion


	#region instance control
	void Awake(){
		// Cleared on every Awake so that a new instance never starts out thinking the exit
		// dialogue is already open.
		exitMenuIsPop = false;
		// Keeps this object only when no instance exists yet and a "StartScene"-tagged object is
		// present, so the controller comes into being from the start scene alone.
		if(Instance != null || GameObject.FindGameObjectWithTag ("StartScene") == null){
			Destroy(this.gameObject);
		}else{
			Instance = this;
		}
	}
	#endregion

    #region system control
    /// <summary>
    /// Picks the starting FSM branch from the saved position: an empty position, or one that isn't
    /// a known tower id, goes to town; otherwise the player resumes in that tower.
    /// </summary>
    public void Load()
    {
        UserData userData = DataClass.Instance.userData;

        if (string.IsNullOrEmpty(userData.playerPos) || !TowerOriginalData.dict.ContainsKey(userData.playerPos))
            fsm.SendEvent("TOWN");
        else
        {
            fsm.SendEvent("TOWER");

        }
    }
    /// <summary>
    /// Removes party members at zero HP, walking backwards so RemoveAt doesn't shift entries still
    /// to be checked; the loop stops before index 0, so the leader always stays even at 0 HP.
    /// </summary>
    public void ClearCharDeath()
    {
        UserData userData = DataClass.Instance.userData;

        if (userData.charData == null || userData.charData.Count <= 1)
            return;

        //游戏当先隊員刪除死掉的 (原本自動清造成 protect 失敗)
        for (int i = userData.charData.Count - 1; i > 0; i--)
        {
            if (userData.charData[i].CurrentHp == 0)
                userData.charData.RemoveAt(i);
        }
    }
    /// <summary>
    /// Alive means the leader at index 0 exists and has nonzero HP; other members don't count.
    /// </summary>
    public bool PlayerIsLive()
    {
        UserData userData = DataClass.Instance.userData;

        if (userData.charData == null || userData.charData.Count == 0
            || userData.charData[0].CurrentHp == 0)
            return false;

        return true;

    }
    //固定時間薪資結算場景
    public void PlayerGetSalary()
    {
        // Pays only when a job is set, a first salary time has been recorded (PlayerGetJob sets
        // it) and the salary timer has run out; the timer restarts after each payment.
        UserData userData = DataClass.Instance.userData;

        if (userData.currentJob == null || string.IsNullOrEmpty(userData.currentJob)
            || userData.lastSalaryTime == 0 || SalaryTimer.Instance.state != TimerState.timeUp)
            return;

        // Throws if currentJob isn't a key of JobData.dict.
        userData.AddCost(JobData.dict[userData.currentJob].salary);

        if (!DCAchievementManager.Instance.GetAchieveEntityByName("getSalary").isComplete)
        {
            DCAchievementManager.Instance.GetAchieveEntityByName("getSalary").Increase(1);
        }

        if (ToasterMessage.Instance != null)
        {
            ToasterMessage.Instance.SetSimpleMessage(Localization.Get("salaryGet"), string.Empty);
        }
        SalaryTimer.Instance.StartTimer();
    }


    public void PlayerGetFreeDia()
    {
        UserData userData = DataClass.Instance.userData;
        AppData appData = DataClass.Instance.appData;

        // Same timer gate as the salary: no reward until ADFreeDiaTimer reports timeUp, and the
        // timer restarts after each payout.
        if (ADFreeDiaTimer.Instance.state != TimerState.timeUp)
            return;

        userData.AddCost(appData.adFreeDiaReward);

        ADFreeDiaTimer.Instance.StartTimer();
    }

    /// <summary>
    /// Starts a new life run: counts the rebirth, resets the character-select flag to 0, moves the
    /// leader's two equipped items into the inventory and rebuilds every tower and its record.
    /// </summary>
    public void PlayerReborn()
    {
        UserData userData = DataClass.Instance.userData;

        userData.gameRecord.rebornNum ++;
        userData.SetFlag("charSelectType", 0);

        //unequip and add to inventory
        if(userData.charData[0].atkItem != null)
            userData.inventory.Add(userData.charData[0].atkItem);

        if(userData.charData[0].defItem != null)
            userData.inventory.Add(userData.charData[0].defItem);
        // Both slots are cleared after the copies go to the inventory, so an item is never
        // equipped and held at the same time.
        userData.charData[0].atkItem = null;
        userData.charData[0].defItem = null;

        if (userData.towerData != null)
        {
            //reset tower level and unique tiles
            for (int i = 0; i < userData.towerData.Count; i++)
            {
                userData.towerData[i].TowerRebuild();
                userData.towerData[i].towerRecord.ResetTowerData();
            }
        }

        if (!DCAchievementManager.Instance.GetAchieveEntityByName("reborn").isComplete)
        {
            DCAchievementManager.Instance.GetAchieveEntityByName("reborn").Increase(1);
        }

    }

    /// <summary>
    /// Records a tower clear for the tower the player stands in, rebuilds that tower, advances its
    /// achievement and sends the player back to town, then saves.
    /// </summary>
    public void PlayerDefeatTower()
    {
        UserData userData = DataClass.Instance.userData;
        TowerData towerData = userData.GetTowerDataPlayerPos();
        TowerRecord record = towerData.towerRecord;

        record.towerClearNum++;

        // Clear time is total tower time plus the floor time still open; BattleEndRecord adds to
        // both.
        record.lastTowerClearTime = (float)record.towerPlayTime + (float)record.floorPlayTime;

        // A best time of 0 means no record yet. Example: last 120 against best 150 gives a new
        // best of 120; last 120 against best 0 also gives 120.
        if ((float)record.lastTowerClearTime < (float)record.allTimeShortestTowerClearTime
            || (float)record.allTimeShortestTowerClearTime == 0)
            record.allTimeShortestTowerClearTime = record.lastTowerClearTime;

        //tower reset
        towerData.TowerRebuild();

        string achieveName = string.Empty;
        // Only these three tower ids map to an achievement name.
        switch (towerData.id)
        {
            case "tower01":
                achieveName = "tower01";
                break;
            case "tower02":
                achieveName = "tower02";
                break;
            case "tower03":
                achieveName = "tower03";
                break;
        }

        if (!DCAchievementManager.Instance.GetAchieveEntityByName(achieveName).isComplete)
        {
            DCAchievementManager.Instance.GetAchieveEntityByName(achieveName).Increase(1);
        }

        userData.playerPos = "town";
        // Saved immediately so that the rebuilt tower and the town position persist together.
        DataClass.Instance.SaveUserData();
    }

    /// <summary>
    /// Places the player in a tower at the floor chosen in gameData.playerTargetedFloorNum,
    /// creating the tower's save entry on first entry, and saves.
    /// </summary>
    public void EnterTower(string towerID)
	{
		Application.runInBackground = false;
        
		UserData userData = DataClass.Instance.userData;

		TowerData td = userData.GetTowerData (towerID);
		GameData gameData = DataClass.Instance.gameData;


        //if player first time into tower
        if (td == null)
        {
            // Built from the static tower definition; a towerID with no definition throws here.
            DataClass.Instance.userData.towerData.Add(new TowerData(TowerOriginalData.dict[towerID]));
            td = userData.GetTowerData(towerID);
        }

        userData.playerPos = towerID;

        // A new floor is generated only when the target floor differs from the stored one, so
        // re-entering the same floor keeps its tiles and the player's tile.
        if (td.currentFloorNum != gameData.playerTargetedFloorNum)
        {
            td.BuildNewFloor(gameData.playerTargetedFloorNum);
            td.currentFloorNum = gameData.playerTargetedFloorNum;
        }

        // The targeted tile is seeded from the tower's saved position, so movement continues from
        // where the player stood.
        gameData.playerTargetedTileNum = td.playerPos;

        DataClass.Instance.SaveUserData();
	}

    /// <summary>
    /// Points the targeted tile back to the player's saved tile and remembers which tower was
    /// played last.
    /// </summary>
    public void ReturnFloor()
    {
        UserData userData = DataClass.Instance.userData;
        TowerData towerData = userData.GetTowerDataPlayerPos();
        GameData gameData = DataClass.Instance.gameData;

        gameData.playerTargetedTileNum = towerData.playerPos;
        gameData.playerLastPlayTower = towerData.id;
    }


	/// <summary>
	/// Climbs one floor; each floor change costs one food per party member, and pooled "effect2"
	/// objects from the old floor are despawned.
	/// </summary>
	public void EnterUpFloor()
	{
		UserData userData = DataClass.Instance.userData;

		TowerData td = userData.GetTowerDataPlayerPos ();

        EnterFloor(td.currentFloorNum + 1);

        //meat lost
        userData.FoodNum -= userData.charData.Count;

        //Destory all fog
        if (PoolManager.Pools.ContainsKey("effect2"))
            PoolManager.Pools["effect2"].DespawnAll();

    }

    public void EnterDownFloor()
    {
        UserData userData = DataClass.Instance.userData;

        TowerData td = userData.GetTowerDataPlayerPos();

        // Floor 0 is the bottom: the method returns before any food is spent.
        if (td.currentFloorNum == 0)
            return;

        EnterFloor(td.currentFloorNum - 1);

        //meat lost
        userData.FoodNum -= userData.charData.Count;

        //Destory all fog
        if(PoolManager.Pools.ContainsKey("effect2"))
            PoolManager.Pools["effect2"].DespawnAll();
    }

    /// <summary>
    /// Builds the target floor and sets the player's entry tile: 18 when climbing and 26 when
    /// descending. If the floor number equals the current one, nothing is rebuilt and the position
    /// is kept.
    /// </summary>
    void EnterFloor(int floorNum)
	{
		UserData userData = DataClass.Instance.userData;

		TowerData td = userData.GetTowerDataPlayerPos ();
		GameData gameData = DataClass.Instance.gameData;
        //Delete Old Floor Data
        if (floorNum > td.currentFloorNum)
        {
            td.BuildNewFloor(floorNum);

            //update tower data
            td.playerPos = 18;
            gameData.playerTargetedTileNum = td.playerPos;

            // Floor time restarts with each new floor, while tower time keeps adding up.
            td.towerRecord.ResetFloorData();
        }
        else if (floorNum < td.currentFloorNum)
        {
            td.BuildNewFloor(floorNum);

            td.playerPos = 26;
            gameData.playerTargetedTileNum = td.playerPos;

            td.towerRecord.ResetFloorData();
        }



        //update floorNum
        td.currentFloorNum = floorNum;

		// maxFloor records the highest floor reached so far; going down never lowers it.
		if (td.currentFloorNum > td.maxFloor) 
		{
			td.maxFloor = td.currentFloorNum;
		}
	}

    /// <summary>
    /// Marks the player as in town and saves; called on leaving a tower.
    /// </summary>
    public void EnterTown()
    {
        Application.runInBackground = false;

        UserData userData = DataClass.Instance.userData;

        userData.playerPos = "town";

        DataClass.Instance.SaveUserData();
    }

    public void TownIntroTest()
    {
        UserData userData = DataClass.Instance.userData;

        // The flag makes the intro object start only once per save: the first call sets it to 1.
        if (userData.GetFlag("townIntro") <= 0)
        {
            GameObjectProvider.Instance.StartupObject("townStart");
            userData.SetFlag("townIntro", 1);
        }
    }
    #endregion

    #region battle control
    private static Dictionary<string, int> yk;

	/// <summary>
	/// Weights for choosing which party slot a mob hits, one row per party size from 1 to 5;
	/// GetRandomHitIndex and GetHitRatio read row size - 1.
	/// </summary>
	private List<int[]> hitRateTable;

	public DCAction OnLevelLoadEnd;

	/// <summary>
	/// Fills the hit table at construction, so it is ready before Awake or any battle call.
	/// </summary>
	public GameControl()
	{
		hitRateTable = new List<int[]>()
		{
			new int[]{1},
			new int[]{10,13},
			new int[]{10,13,16},
			new int[]{10,13,16,19},
			new int[]{10,13,16,19,22}
		};
	}

	/// <summary>
	/// Resets per-move battle state: refreshes the party from save data, clears the retreat flag,
	/// and empties the mob swarm, creating the list first if needed.
	/// </summary>
	public void ReadyToContinueMove()
	{
		DataClass.Instance.gameData.currentParty = DataClass.Instance.userData.GetFullParty();
		DataClass.Instance.gameData.retreatFlag = false;

		if (DataClass.Instance.gameData.currentMobSwarm == null) 
		{
			DataClass.Instance.gameData.currentMobSwarm = new List<MobData> ();
		}

		DataClass.Instance.gameData.currentMobSwarm.Clear ();
	}

	/// <summary>
	/// Fills the swarm with tileData.mobNum copies of the tile's mob type at the tower's level for
	/// the current floor, then resets the swarm index, pending rewards and the 10-second timer.
	/// </summary>
	public void EnterTowerBattle()
	{
		GameData gameData = DataClass.Instance.gameData;
		UserData userData = DataClass.Instance.userData;
		TowerData towerData = userData.GetTowerDataPlayerPos ();

		// Index is the targeted tile, so playerTargetedTileNum has to be set before the battle
		// starts.
		FloorTileData tileData = userData.GetFloorDataPlayerPos () [gameData.playerTargetedTileNum];

		int floorNum = towerData.currentFloorNum;


		if (gameData.currentMobSwarm == null) 
		{
			gameData.currentMobSwarm = new List<MobData> ();
		}

		gameData.currentMobSwarm.Clear ();
		for (int i = 0; i < tileData.mobNum; i++) 
		{
			gameData.currentMobSwarm.Add (new MobData (
				MobOriginalData.dict[tileData.mobID],
				towerData.GetMobLevelAtFloor(floorNum)
			));
		}

		gameData.mobSeqPoint = 0;

		gameData.playerAcquireNewItem = null;
		gameData.playerAcquireDefeatReward = null;

        gameData.Timer = 10f;

		DataClass.Instance.gameData.currentParty = DataClass.Instance.userData.GetFullParty ();
	}

	/// <summary>
	/// Moves the saved position onto the targeted tile without changing the tile itself.
	/// </summary>
	public void PlayerEnterTargetedTile()
	{
		TowerData towerData = DataClass.Instance.userData.GetTowerDataPlayerPos ();
		towerData.playerPos = DataClass.Instance.gameData.playerTargetedTileNum;
	}

	/// <summary>
	/// After a tile's fight, records boss progress, empties the tile and moves the player onto it.
	/// </summary>
	public void PlayerClearTargetedTile()
	{
		TowerData towerData = DataClass.Instance.userData.GetTowerDataPlayerPos ();
		GameData gameData = DataClass.Instance.gameData;

		// Boss check at tile 25 on every fifth floor, counting floors from 0: floor 4 gives
		// (4+1)%5 == 0. bossDefeatFloor only moves up.
		if (gameData.playerTargetedTileNum == 25 && 
			(towerData.currentFloorNum + 1) % 5 == 0 && 
			towerData.tileData [gameData.playerTargetedTileNum].tileType == FloorTileType.Boss &&
			(towerData.currentFloorNum) > (towerData.bossDefeatFloor)) 
		{
			towerData.bossDefeatFloor = towerData.currentFloorNum;
		}

        // Same record for the devil king on every hundredth floor, e.g. floor 99.
        if (gameData.playerTargetedTileNum == 25 &&
        (towerData.currentFloorNum + 1) % 100 == 0 && towerData.tileData[gameData.playerTargetedTileNum].tileType == FloorTileType.DevilKing)
        {
            if (towerData.currentFloorNum > towerData.bossDefeatFloor)
                towerData.bossDefeatFloor = towerData.currentFloorNum;
        }

        // The tile becomes Empty, so it can't be fought again on this floor.
        towerData.tileData[DataClass.Instance.gameData.playerTargetedTileNum].tileType = FloorTileType.Empty;
		towerData.playerPos = DataClass.Instance.gameData.playerTargetedTileNum;

		TowerFloor.Instance.EffectClear (towerData.playerPos);
	}
    #endregion

    #region unique function
    public void CamToFloorMode()
    {

        MainCamControl mainCamControl = FindObjectOfType<MainCamControl>();

        if (mainCamControl != null)
            mainCamControl.EnterFloorMode();
    }

    public void CamToBattleMode()
    {
        MainCamControl mainCamControl = FindObjectOfType<MainCamControl>();

        if (mainCamControl != null)
            mainCamControl.EnterBattleMode();
    }







    /// <summary>
    /// Paired with BattleEndRecord, which subtracts this Time.time stamp to get the battle's
    /// duration.
    /// </summary>
    public void BattleStartRecord()
    {
        DataClass.Instance.gameData.battleStartTime = Time.time;
        DataClass.Instance.gameData.retreatFlag = false;
    }

    public void DisplayBattleTip()
    {
        TowerData towerData = DataClass.Instance.userData.GetTowerDataPlayerPos();
        GameData gameData = DataClass.Instance.gameData;

        // Shown only at the first tile of floor 0 of "tower01"; BattleEndRecord closes it.
        if (gameData.playerPosInSelectedTile == 0 &&
        towerData.currentFloorNum == 0 && towerData.id == "tower01")
        {

            GameObjectProvider.Instance.StartupObject("tapTip");

                

        }

    }

    /// <summary>
    /// Closes a battle: adds its duration to both floor and tower time, takes one food per party
    /// member, and spends one turn of each active blessing.
    /// </summary>
    public void BattleEndRecord()
    {
        UserData userData = DataClass.Instance.userData;
        TowerRecord towerRecord = userData.GetTowerDataPlayerPos().towerRecord;


        //time record
        towerRecord.floorPlayTime += (Time.time - DataClass.Instance.gameData.battleStartTime);
        towerRecord.towerPlayTime += (Time.time - DataClass.Instance.gameData.battleStartTime);

        //food lost
        userData.FoodNum -= userData.charData.Count;

        // A blessing counts down only while it has a type and turns left; at 0 its type resets to
        // None, so a later call skips it.
        if (userData.blessingNormal != null && userData.blessingNormal.type
            != BlessingType.None && userData.blessingNormal.RemainTurn > 0)
        {
            userData.blessingNormal.RemainTurn--;

            if (userData.blessingNormal.RemainTurn == 0)
            {
                userData.blessingNormal.type = BlessingType.None;
            }
        }

        if (userData.blessingSpecial != null && userData.blessingSpecial.type
            != BlessingType.None && userData.blessingSpecial.RemainTurn > 0)
        {
            userData.blessingSpecial.RemainTurn--;

            if (userData.blessingSpecial.RemainTurn == 0)
            {

                userData.blessingSpecial.type = BlessingType.None;


            }
        }

        GameObjectProvider.Instance.QuitObject("tapTip");

    }

    /// <summary>
    /// Gives a boss item whose level comes from the tower's item curve at five floors above the
    /// current one, adds it to the inventory and shows it as the new item.
    /// </summary>
    public void PlayerFindBossItem()
    {
        UserData userData = DataClass.Instance.userData;
        TowerData towerData = userData.GetTowerDataPlayerPos();
        GameData gameData = DataClass.Instance.gameData;
        AppData appData = DataClass.Instance.appData;

        TowerOriginalData towerOriginalData = userData.GetTowerDataPlayerPos().GetOriginal();
        ItemData newItem = new ItemData(ItemDropRandom.GetBossItem(), Mathf.FloorToInt(towerOriginalData.itemLevelCurve.RangeEvaluate(towerData.currentFloorNum + 5)), ItemData.GetItemGrade(2));

        userData.inventory.Add(newItem);
        gameData.playerAcquireNewItem = newItem;
        gameData.playerAcquireDefeatReward = null;

        // An extra currency reward applies only at tile TowerData.GetPosIndex(7, 2) on every fifth
        // floor: the devil king reward on every hundredth floor (floor 99), the boss reward
        // otherwise (floor 4). Elsewhere the reward stays null when it reaches AddCost.
        if(gameData.playerTargetedTileNum == TowerData.GetPosIndex (7, 2 ) && (towerData.currentFloorNum + 1) % 5 == 0)
        {
            if ((towerData.currentFloorNum + 1) % 100 == 0)
                gameData.playerAcquireDefeatReward = appData.devilkingReward;
            else
                gameData.playerAcquireDefeatReward = appData.bossReward;
        }
        userData.AddCost(gameData.playerAcquireDefeatReward);
    }

    /// <summary>
    /// Decided by the first mob in the swarm alone, so the swarm must hold at least one mob.
    /// </summary>
    public bool IsBossBattle()
    {
        switch (DataClass.Instance.gameData.currentMobSwarm[0].gradeType)
        {
            case MobGradeType.Boss:
                return true;
        }

        return false;
    }

    /// <summary>
    /// Advances the player to the next tile in the selected path and reports whether one remains. A
    /// retreat stops at once without advancing. Example: 3 tiles and position 2 become position 3,
    /// which is not below 3, so false.
    /// </summary>
    public bool IsContinueMoveLeft()
	{
		GameData gameData = DataClass.Instance.gameData;


		//Retreat and make sure the tile is no-clear

		if (gameData.retreatFlag == true) 
		{
			return false;
		}

		gameData.playerPosInSelectedTile ++;

		if (gameData.selectedTileList == null ||
			gameData.selectedTileList.Count == 0 ||
			gameData.selectedTileList.Count <= gameData.playerPosInSelectedTile) 
		{
			return false;
		}

		return true;
	}

    /// <summary>
    /// Codes used by the win handlers: 0 normal, 1 boss, 2 devil king, 3 devil king on the tower's
    /// last floor at tile GetPosIndex(7, 2). Example: maxFloor 100 and current floor 99 give 100
    /// &gt;= 100, so 3.
    /// </summary>
    public int WhichBattleType()
    {
        TowerData towerData = DataClass.Instance.userData.GetTowerDataPlayerPos();
        GameData gameData = DataClass.Instance.gameData;

        switch (DataClass.Instance.gameData.currentMobSwarm[0].gradeType)
        {
            case MobGradeType.Boss:
                return 1;
            case MobGradeType.DevilKing:
                if (towerData.currentFloorNum + 1 >= towerData.GetOriginal().maxFloor && gameData.playerTargetedTileNum == TowerData.GetPosIndex(7,2))
                    return 3;
                else
                    return 2;
        }

        return 0;
    }

    /// <summary>
    /// Boss and devil-king wins, codes 1 to 3, play the special sound; normal fights don't.
    /// </summary>
    public void BattleWinSound()
    {
        if (WhichBattleType() > 0)
            DCUtility.soundPopAtOrigin("bossWin");
    }

    public void BattleWinAchieve()
    {

        // Codes 2 and 3 share the devil-king achievement; 0 adds none.
        switch (WhichBattleType())
        {
            case 1:
                if (!DCAchievementManager.Instance.GetAchieveEntityByName("defeatBoss").isComplete)
                {
                    DCAchievementManager.Instance.GetAchieveEntityByName("defeatBoss").Increase(1);
                }
                break;
            case 2:
            case 3:
                if (!DCAchievementManager.Instance.GetAchieveEntityByName("defeatDevilKing").isComplete)
                {
                    DCAchievementManager.Instance.GetAchieveEntityByName("defeatDevilKing").Increase(1);
                }
                break;

        }
    }
    #endregion

    #region jobInterview function

    /// <summary>
    /// Deep-copies the leader before an interview, so InterviewEndRecord can put back the leader
    /// exactly as it was.
    /// </summary>
    public void InterviewStartRecord()
    {
        UserData userData = DataClass.Instance.userData;
        GameData gameData = DataClass.Instance.gameData;

        //Player Backup 

        gameData.playerBackup = DCUtility.DeepCopy<CharData> (userData.charData[0]);
    }

    /// <summary>
    /// Spends one turn of the normal blessing only; the special blessing isn't counted here, unlike
    /// in BattleEndRecord.
    /// </summary>
    public void InterviewEndRecord()
    {
        UserData userData = DataClass.Instance.userData;
        GameData gameData = DataClass.Instance.gameData;

        if (userData.blessingNormal != null && userData.blessingNormal.type
            != BlessingType.None && userData.blessingNormal.RemainTurn > 0)
        {
            userData.blessingNormal.RemainTurn--;

            if(userData.blessingNormal.RemainTurn == 0)
            {
                userData.blessingNormal.type = BlessingType.None;
            }
        }

        //Restore PlayerBackup in order not to equip from item rank_up
        userData.charData[0] = gameData.playerBackup;
    }
    #endregion jobInterviewControl

    #region charControl

    /// <summary>
    /// The leader's death ends the fight via "LOSE" and the leader stays in the party. Any other
    /// dead member leaves the party and goes to the front of the town mercenary list.
    /// </summary>
    public void CharDead(CharData data)
	{
		UserData userData = DataClass.Instance.userData;
		GameData gameData = DataClass.Instance.gameData;

		//player dead
		if (data == userData.charData [0]) 
		{
			fsm.SendEvent ("LOSE");
			return;
		}

		userData.charData.Remove(data);
		// The session party is rebuilt from save data, and the visible party UI refreshed if
		// present, so the removed member stops being shown and targeted.
		gameData.currentParty = userData.GetFullParty ();

		PartyTeam partyTeam = FindObjectOfType<PartyTeam> ();

		if (partyTeam != null) 
		{
			partyTeam.Refresh ();
		}

        userData.townData.mercCharData.Insert(0, data);




    }

	/// <summary>
	/// Death penalty: every non-leader member returns to the town mercenary list, every tower
	/// resets to floor 0 at tile 18 with no tiles, and gold and food are raised to their minimums,
	/// then saved.
	/// </summary>
	public void PlayerDie()
	{
		UserData userData = DataClass.Instance.userData;

        CharData playerChar = userData.charData[0];

        // Each member is inserted at index 0 in party order, so the last party member ends up
        // first in the mercenary list.
        for (int i = 1; i < userData.charData.Count; i++)
        {
            userData.townData.mercCharData.Insert(0, userData.charData[i]);
        }


        userData.charData.Clear();
        userData.charData.Add(playerChar);

		for (int i = 0; i < userData.towerData.Count; i++) 
		{
			userData.towerData [i].currentFloorNum = 0;
			userData.towerData [i].playerPos = 18;

			userData.towerData [i].tileData.Clear ();

			userData.towerData [i].towerRecord.ResetTowerData ();
		}

		userData.playerPos = "town";
        userData.gameRecord.deathNum++;
        // Set to -1 here, while PlayerReborn sets 0.
        userData.SetFlag("charSelectType", -1);

        // if player dies, he will at least get minimum amount of gold
        if (userData.GoldNum < DataClass.Instance.appData.miniumStartGold)
            userData.GoldNum = DataClass.Instance.appData.miniumStartGold;


        if(userData.FoodNum <= 0)
            userData.FoodNum = 200;

        DataClass.Instance.SaveUserData();
	}

	/// <summary>
	/// Tells the field it won, stops the battle timer if there is one, then moves the FSM on.
	/// </summary>
	public void PlayerWinBattle()
	{
		GetFieldControl ().Win ();

		BattleTimer battleTimer = FindObjectOfType<BattleTimer> ();

		if (battleTimer != null) 
		{
			battleTimer.StopTimer ();
		}

		fsm.SendEvent ("WIN");
	}

	public void PlayerTimeOverBattle()
	{
        GetFieldControl ().Lose ();

        fsm.SendEvent ("TIMEOVER");
	}

	/// <summary>
	/// Retreat is accepted only while the field is active and the FSM is in one of the listed
	/// in-field states; at any other time the call does nothing.
	/// </summary>
	public void PlayerRetreat()
	{
        if (FieldControl.Instance.gameObject.activeSelf)
        {
            if (fsm.ActiveStateName == "battle" || fsm.ActiveStateName == "battleIntro" || fsm.ActiveStateName == "emptyField" || fsm.ActiveStateName == "recoveryField" || fsm.ActiveStateName == "upStairInfield" || fsm.ActiveStateName == "townPortalInfield" || fsm.ActiveStateName == "downStairInfield" || fsm.ActiveStateName == "boxInfield")
            {

                FieldControl.Instance.Lose();

                BattleTimer battleTimer = FindObjectOfType<BattleTimer>();

                if (battleTimer != null)
                {
                    battleTimer.StopTimer();
                }

                fsm.SendEvent("RETREAT");
                DataClass.Instance.gameData.retreatFlag = false;
            }
        }
	}

	/// <summary>
	/// Heals each party slot by the same amount. It reads partySlot by charData index, so the party
	/// UI must hold at least as many slots as charData has members; zero or negative amounts do
	/// nothing.
	/// </summary>
	public void BloodSteal(int hill)
	{
		if (hill <= 0) 
		{
			return;
		}

		GameData gameData = DataClass.Instance.gameData;

		UserData userData = DataClass.Instance.userData;

		if (userData.charData == null ||
			userData.charData.Count == 0) 
		{
			return;
		}

		for (int i = 0; i < userData.charData.Count; i++) 
		{
			PartySlot slot = gameData.partyTeam.partySlot [i];
			slot.GetHill (hill);
		}
	}

	/// <summary>
	/// One attack of a party member on the current mob. The miss chance comes from the curve of mob
	/// minus attacker con levels; on a hit the critical chance is the reverse-difference curve plus
	/// criRatio percent.
	/// </summary>
	public void CharAttackMob(CharData charData)
	{
        

		AppData appData = DataClass.Instance.appData;

		GameData gameData = DataClass.Instance.gameData;

		MobData mobData = gameData.mobTeam.mobSlot.mobData;

        //miss
        float avoidPer = appData.avoidRatioByCon.Evaluate(mobData.stat.conlv - charData.finalStat.conlv);
		if (Random.Range (0f, 1f) < avoidPer) 
		{
            gameData.mobTeam.mobSlot.GetDamage (0, false, null);
		} 
		else 
		{
            float criMax = appData.criticalRatioByCon.Evaluate(charData.finalStat.conlv - mobData.stat.conlv) + (float)charData.finalStat.criRatio/100f;

            //Formula
			int damage = GetDamageCalculator (charData.finalStat.atk, mobData.stat.def, charData.Level, true);

			// Every hit does at least 1 damage, however high the defence.
			if (damage <= 0) 
			{
				damage = 1;
			}

			if (Random.Range (0f, 1f) < criMax) 
			{
				// Critical damage is three times base, scaled by criDamage percent. Example: base
				// 40 with criDamage 50 gives ceil(40 * 3 * 1.5) = 180.
				damage = Mathf.CeilToInt(damage * 3f * (1+(float)charData.finalStat.criDamage/100f));
                gameData.mobTeam.mobSlot.GetDamage(damage, true, gameData.partyTeam.GetPartySlot(charData)); 
            } 
            else 
            {
                gameData.mobTeam.mobSlot.GetDamage(damage, false, gameData.partyTeam.GetPartySlot(charData));
            }

            // Life steal of a tenth of the final damage, rounded down: 25 heals 2, and anything
            // under 10 heals 0, which BloodSteal ignores.
            if (charData.stat.skill == SkillType.Hill_10)
			{
				BloodSteal(damage / 10);
			}
		}
	}

	/// <summary>
	/// One mob attack on a party slot chosen by the weighted hit table. The defender's avoidRatio
	/// percent raises the miss chance; mob criticals just double damage.
	/// </summary>
	public void MobAttckParty()
	{
        

		AppData appData = DataClass.Instance.appData;

		GameData gameData = DataClass.Instance.gameData;

		MobData mobData = gameData.mobTeam.mobSlot.mobData;

		// The party size picks the row of hitRateTable, so it has to be between 1 and 5.
		int targetHit = GetRandomHitIndex (gameData.currentParty.Count);

        TargetTimeTest.targetHit[targetHit]++;

		PartySlot partySlot = gameData.partyTeam.partySlot [targetHit];
		CharData charData = partySlot.charData;

		//miss
		float avoidPer = appData.avoidRatioByCon.Evaluate (charData.finalStat.conlv - mobData.stat.conlv) + (float)charData.finalStat.avoidRatio/100f; 

		if (Random.Range (0f, 1f) < avoidPer) 
		{
            partySlot.GetDamage (0, false, null);	
		} 
		else 
		{
			float criMax = appData.criticalRatioByCon.Evaluate (mobData.stat.conlv - charData.finalStat.conlv);

			//Formula
			int damage = GetDamageCalculator (mobData.stat.atk, charData.finalStat.def, mobData.levelNum);

			if (damage <= 0) 
			{
				damage = 1;
			}

			if (Random.Range (0f, 1f) < criMax) 
			{
                partySlot.GetDamage(damage * 2, true, gameData.mobTeam.mobSlot); 
			} 
			else 
			{	
                partySlot.GetDamage (damage, false, gameData.mobTeam.mobSlot);
			}	

		}
	}

	/// <summary>
	/// Defence scales attack down by def / (2 * (lev + 1) + def). Example: atk 100, def 20, lev 4
	/// gives 100 * (1 - 20/30) = 33.3, cast down to 33.
	/// </summary>
	int GetDamageCalculator(int atk, int def, int lev, bool isMobAtk = false)
	{
		return (int)(atk * (1 - (float)def / ((2 * (lev + 1)) + def)));
	}

	/// <summary>
	/// Weighted random pick. For size 3 the weights {10,13,16} sum to 39; a roll of 0 to 9 gives
	/// slot 0, 10 to 22 slot 1, 23 to 38 slot 2. Size 1 always gives 0.
	/// </summary>
	int GetRandomHitIndex(int size)
	{
		int[] hitRateArray = hitRateTable [size - 1];

		int totalNum = 0;

		for (int i = 0; i < hitRateArray.Length; i++) 
		{
			totalNum += hitRateArray [i];
		}

		int random = Random.Range (0, totalNum);

		totalNum = 0;
		for (int i = 0; i < hitRateArray.Length; i++) 
		{
			totalNum += hitRateArray [i];

			if (random < totalNum) 
			{
				return i;
			}
		}

		return 0;
	}

	/// <summary>
	/// Chance that slot index is hit for a given party size, from the same weights; size 3, index 2
	/// gives 16/39, about 0.41.
	/// </summary>
	public float GetHitRatio(int size, int index)
	{
		int[] hitRateArray = hitRateTable [size - 1];

		int totalNum = 0;

		for (int i = 0; i < hitRateArray.Length; i++) 
		{
			totalNum += hitRateArray [i];
		}

		return ((float)hitRateArray [index] / totalNum);
	}

	/// <summary>
	/// The leader gets the "levelUp" object, passed its data; other members level up at random with
	/// no UI.
	/// </summary>
	public void CharLevelUp(CharData data)
	{
        if (DataClass.Instance.userData.charData[0] == data)
            GameObjectProvider.Instance.StartupObject("levelUp", data);
        else
        {
            data.RandomLevelUp();
        }

    }

    /// <summary>
    /// Sets up an interview fight: the party is cut to the leader at full HP from freshly updated
    /// stats, against one random interviewer at the job's challenge level.
    /// </summary>
    public void EnterJobInterview()
    {
        GameData gameData = DataClass.Instance.gameData;
        UserData userData = DataClass.Instance.userData;

        gameData.currentParty.Clear();
        gameData.currentParty.Add(userData.charData[0]);
        gameData.currentParty[0].UpdateFinalStat();
        gameData.currentParty[0].CurrentHp = (int)gameData.currentParty[0].finalStat.hp;

        gameData.currentMobSwarm.Clear();
        gameData.currentMobSwarm.Add(new MobData(MobOriginalData.interviewerList[Random.Range(0, MobOriginalData.interviewerList.Count)], gameData.currentTargetedJob.jobChallangeLevel));
    }

    /// <summary>
    /// Takes the targeted job. The salary clock starts only on the first job ever, while
    /// lastSalaryTime is still 0, which also lets PlayerGetSalary pay from then on.
    /// </summary>
    public void PlayerGetJob()
    {
        UserData userData = DataClass.Instance.userData;
        GameData gameData = DataClass.Instance.gameData;

        userData.currentJob = gameData.currentTargetedJob.id;

        gameData.playerAcquireNewJob = gameData.currentTargetedJob.id;

        if(userData.lastSalaryTime == 0)
        {
            userData.lastSalaryTime = System.DateTime.Now.ToOADate();
            userData.nexSalaryTime = System.DateTime.Now.ToOADate();
        }


        if (!DCAchievementManager.Instance.GetAchieveEntityByName("getJob").isComplete)
        {
            DCAchievementManager.Instance.GetAchieveEntityByName("getJob").Increase(1);
        }

    }




    #endregion

    #region others
    public void TowerFloorRefresh()
	{
		if (TowerFloor.Instance != null) 
		{
			TowerFloor.Instance.Refresh ();
		}
	}



	/// <summary>
	/// Runs the callback after every scene load, so OnLevelLoadEnd has to be set before the first
	/// load.
	/// </summary>
	void OnLevelWasLoaded(int level) 
	{
		OnLevelLoadEnd.doAction ();
	}


	void Update () {
		// Escape goes to the native-ad check first, then to the UI anchor's children from the last
		// one back, where the first active child with a known tag decides what happens.
		if (Input.GetKeyDown (KeyCode.Escape)) {

            if (AdManager.Instance.isNativeAd)
                return;


			Transform uiAnchor = GameObject.FindGameObjectWithTag ("UIAnchor").transform;

			int siblingsNum = uiAnchor.childCount;
			Transform child;

			for (int i = siblingsNum - 1; i >=0; i--) {
				child = uiAnchor.GetChild (i);

				// A "UIDontBack" layer swallows the key, so nothing under it reacts.
				if (child.tag == "UIDontBack" && child.gameObject.activeSelf) {
					return;
				}
				if (child.tag == "UIBackable" && child.gameObject.activeSelf) {
					fsm.SendEvent ("BACK");
					return;
				}
				// Overlap and instance layers get a ButtonActSelect(1) message first, so they can
				// react as if dismissed, then are hidden or destroyed.
				if (child.tag == "UIOverlap" && child.gameObject.activeSelf) {

                    if (Application.loadedLevelName == "town" && child.name == "credit")
                        AdManager.Instance.ShowTimeBanner();

                    child.SendMessage ("ButtonActSelect", 1, SendMessageOptions.DontRequireReceiver);

					GameObjectProvider.Instance.QuitObject (child.gameObject);

					return;
				}

				if (child.tag == "UIInstance" && child.gameObject.activeSelf) {
					child.SendMessage ("ButtonActSelect", 1, SendMessageOptions.DontRequireReceiver);

					GameObjectProvider.Instance.KillObject (child.gameObject);

					return;

				}
				if (child.tag == "UIBase" && child.gameObject.activeSelf) 
				{
					PopAppExitDialogue ();
					return;
				}
			}

			// With no tagged layer active, the "job" state still gets BACK; in any other state the
			// exit dialogue opens.
			if(fsm.ActiveStateName == "job")
			{
				fsm.SendEvent("BACK");
				return;
			}

			PopAppExitDialogue ();
		} 
	}

	/// <summary>
	/// Guard that keeps Escape from stacking exit dialogues; cleared in the dialogue callback and
	/// in Awake.
	/// </summary>
	bool exitMenuIsPop;
	void PopAppExitDialogue()
	{
		if (exitMenuIsPop) 
		{
			return;
		}

		exitMenuIsPop = true;

		// This pause is paired with the ResumeGame in the callback, so pauseDepth stays balanced
		// whichever button is chosen.
		PauseGame();

		Dialogue dlg = GameObjectProvider.Instance.InstancePrefab ("dlg", new Vector3 (0, 0, -100), Quaternion.identity, null, "UIAnchor").GetComponent<Dialogue> ();



		dlg.Init (Localization.Get ("exitGame"),null, Localization.Get("exitGameDesc"), Localization.Get("exit"), Localization.Get ("resume"), ((num) => 
			{

			exitMenuIsPop = false;
			ResumeGame ();

			// The callback's 0 quits the application; any other value only resumes play.
			if (num == 0)
			{
				Application.Quit ();
			}
		}));
	}

	/// <summary>
	/// Saves progress one last time as the application quits.
	/// </summary>
	void OnApplicationQuit()
	{
		DataClass.Instance.SaveUserData ();	
	}

	#endregion

	#region selectFloor

	/// <summary>
	/// Activates the floor background named by the current tower's definition and sets it as
	/// TowerFloor.Instance, so TowerFloorRefresh and tile clearing reach this floor.
	/// </summary>
	public void StartupSelectedFloor()
	{
		TowerOriginalData towerData = DataClass.Instance.userData.GetTowerDataPlayerPos ().GetOriginal ();
		TowerFloor towerFloor = GameObjectProvider.Instance.GetObject (towerData.floorBGObjName).GetComponent<TowerFloor> ();

		TowerFloor.Instance = towerFloor;


		towerFloor.gameObject.SetActive (true);
	}

    /// <summary>
    /// Hides every TowerFloor in the scene, not only the current one.
    /// </summary>
    public void QuitSelectedFloor()
    {
        TowerFloor[] floorControls = FindObjectsOfType<TowerFloor>();

        for (int i = 0; i < floorControls.Length; i++)
        {
            floorControls[i].gameObject.SetActive(false);
        }
    }
    #endregion

    #region selectField
    /// <summary>
    /// Same pattern for the battle field: FieldControl.Instance has to be set here before the F_
    /// forwarders and PlayerRetreat use it.
    /// </summary>
    public void StartupSelectedField()
	{
		TowerOriginalData towerData = DataClass.Instance.userData.GetTowerDataPlayerPos ().GetOriginal ();
		FieldControl fieldControl = GameObjectProvider.Instance.GetObject (towerData.fieldBGName).GetComponent<FieldControl> ();

		FieldControl.Instance = fieldControl;


		fieldControl.gameObject.SetActive (true);
	}

	public void QuitSelectedField()
	{
		FieldControl[] fieldControls = FindObjectsOfType<FieldControl> ();

		for (int i = 0; i < fieldControls.Length; i++) 
		{
			fieldControls [i].gameObject.SetActive (false);
		}
	}

	/// <summary>
	/// When the saved position isn't a tower, as in town, any FieldControl found in the scene is
	/// returned; otherwise the one named by the tower's definition.
	/// </summary>
	public FieldControl GetFieldControl()
	{
		UserData userData = DataClass.Instance.userData;
		TowerData towerData = userData.GetTowerData(userData.playerPos);

		if (towerData == null)
        {
            return FindObjectOfType<FieldControl>();
        }

		TowerOriginalData towerOriginalData = DataClass.Instance.userData.GetTowerDataPlayerPos ().GetOriginal ();

		return GameObjectProvider.Instance.GetObject (towerOriginalData.fieldBGName).GetComponent<FieldControl> ();
	}

	public void F_PlayerMoveToTargetTile()
	{
		FieldControl.Instance.PlayerMoveToTargetTile ();
	}

	public void F_StartBattle()
	{
		FieldControl.Instance.StartBattle ();
	}

	public void F_Discover(int type)
	{
		FieldControl.Instance.Discover (type);
	}

	public void F_DialogueHeal()
	{
		FieldControl.Instance.DialogueHeal ();
	}

	/// <summary>
	/// Opens a free portal dialogue; choice 0 sends NEXT and any other choice sends BACK.
	/// </summary>
	public void DialoguePortal()
	{
		DialoguePortal dlg = GameObjectProvider.Instance.InstancePrefab ("dlgPortal", null,"UIAnchor").GetComponent<DialoguePortal> ();

		dlg.Init (new DCCost(DCCostType.free, 0),
			(num)=>
			{
			if(num == 0)
			{

				fsm.SendEvent("NEXT");
				
			}
			else
			{
				fsm.SendEvent("BACK");

			}
		});
	}
    #endregion
}
