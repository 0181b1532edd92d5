/*
 * Feeds the mobs of gd.currentMobSwarm one at a time into a single MobSlot. OnEnable and Refresh
 * reset gd.mobSeqPoint to 0, register this object as gd.mobTeam and show the first mob. MobIsDead,
 * reached through the slot's SendMessage, pays rewards and updates kill counts. It then either
 * advances to the next mob after 0.3 seconds or ends the battle through
 * GameControl.PlayerWinBattle.
 */
using UnityEngine;
using System.Collections;

using CodeStage.AntiCheat.ObscuredTypes;   //안티치트용

public class MobTeam : MonoBehaviour {
	public MobSlot mobSlot;

	private GameData gd;

	void OnEnable () {
		// Stops any pending RenewMob, so a re-enable does not advance the index after it has been
		// reset.
		StopAllCoroutines();

		if(DataClass.Instance == null || DataClass.Instance.gameData.currentMobSwarm == null) return;

		var ste = FindObjectOfType<StatEffect>();
		if(ste != null){
			ste.PopPartyBonus();
		}

		gd = DataClass.Instance.gameData;
		gd.mobSeqPoint = 0;

		gd.mobTeam = this;

		UpdatePage();
	}
	
	//몹을 리프래쉬시키는 함수. 다른 스크립트에서 불러줄 일이 있어서 추가함.
	public void Refresh(){
		if(gd == null){
			gd = DataClass.Instance.gameData;
		}

		gd.mobSeqPoint = 0;

		gd.mobTeam = this;

		UpdatePage();
	}

	void UpdatePage () {
		// An empty or missing swarm just hides the slot.
		if(gd.currentMobSwarm == null || gd.currentMobSwarm.Count == 0){
			mobSlot.gameObject.SetActive(false);
			return;
		}

		mobSlot.Init(gd.currentMobSwarm[gd.mobSeqPoint], gd.mobSeqPoint, gd.currentMobSwarm.Count);
		mobSlot.gameObject.SetActive(true);

		// Restarts gd.Timer at 10 for each mob shown.
		gd.Timer = 10;
	}

	void MobIsDead () {
		UserData ud = DataClass.Instance.userData;
		GameData gd = DataClass.Instance.gameData;
		GameRecord gr = ud.gameRecord;

		TowerRecord tr = null;
		if(!string.IsNullOrEmpty(ud.playerPos) && ud.playerPos != "town"){
			tr = ud.GetTowerDataPlayerPos().towerRecord;
		}

		//골드, 경험치 부여
		ObscuredInt gp = Mathf.CeilToInt(mobSlot.mobData.GetRewardGold() * gd.GetPartyGoldBoostMultiplier());	//골드
		// Gold is boosted and rounded up, then doubled. For example, reward 15 with multiplier 1.1
		// gives ceil(16.5) = 17, then 34.
		gp *= 2;
		ud.GoldNum += gp;
		ObscuredFloat ep = mobSlot.mobData.GetRewardExp() * gd.GetPartyExpBoostMultiplier();	//경험치
		// Exp is doubled and split evenly among members, each share rounded up. For example, 100
		// exp over 3 members gives 34 each. The member at index 0 stops gaining at level 99 and
		// the others at 499, and at the cap Exp is set to 0.
		ep *= 2;
		for (int i = 0; i < gd.currentParty.Count; i++)
		{
			if(i == 0){
				if(gd.currentParty[i].Level < 99){
		    	    gd.currentParty[i].Exp += Mathf.CeilToInt(ep / gd.currentParty.Count);
				}else{
					gd.currentParty[i].Exp = 0;
				}
			}else{
				if(gd.currentParty[i].Level < 499){
		    	    gd.currentParty[i].Exp += Mathf.CeilToInt(ep / gd.currentParty.Count);
				}else{
					gd.currentParty[i].Exp = 0;
				}
			}
		}
		
		//현재 타워레코드가 있다면.. 타워 기록에 경험치 기록
		if(tr != null){
			// Tower totals record the raw rewards, before the boost multipliers and doubling.
			tr.floorTotalExp += mobSlot.mobData.GetRewardExp();
			tr.floorTotalGold += mobSlot.mobData.GetRewardGold();
			
			switch(mobSlot.mobData.gradeType){
			case MobGradeType.Punk:
				tr.floorKillNum0 ++;
				tr.towerKillNum0 ++;
				break;
			case MobGradeType.Cadre:
				tr.floorKillNum1 ++;
				tr.towerKillNum1 ++;
				break;
			case MobGradeType.Boss:
				tr.floorKillNum2 ++;
				tr.towerKillNum2 ++;
				break;
			case MobGradeType.DevilKing:
				tr.floorKillNum3 ++;
				tr.towerKillNum3 ++;
				break;
			}
		}

		//전체 킬 횟수 세기
		switch(mobSlot.mobData.gradeType){
		case MobGradeType.Punk:
			gr.totalKillNum0 ++;
			break;
		case MobGradeType.Cadre:
			gr.totalKillNum1 ++;
			break;
		case MobGradeType.Boss:
			gr.totalKillNum2 ++;
			break;
		case MobGradeType.DevilKing:
			gr.totalKillNum3 ++;
			break;
		}

		// The last index is Count - 1, so killing that mob wins the battle.
		if(gd.mobSeqPoint >= gd.currentMobSwarm.Count - 1){
			//다음 몹이 없다. 전투 승리함.
		    DefeatMob(); 
		}else{
			//다음 몹을 랜더링한다.
		    StartCoroutine("RenewMob");
		}

		StatEffect se = GameObjectProvider.Instance.GetObject("blessingEffect").GetComponent<StatEffect>();
		se.PopBlessingSpecial();
		// Popups show the doubled totals, truncated to int.
		se.PopExp((int)ep);
		se.PopGold((int)gp);
	}

	IEnumerator RenewMob () {
		mobSlot.gameObject.SetActive(false);
		// Disabling the slot runs its OnDisable, which unhooks the dead mob before the next Init.
		yield return new WaitForSeconds(0.3f);

		gd.mobSeqPoint ++;
		UpdatePage();
	}

	void DefeatMob () {
		// Hides the slot before reporting the win.
		mobSlot.gameObject.SetActive(false);

		//유저 매니저에게 알려줌
		GameControl.Instance.PlayerWinBattle();
	}
}
