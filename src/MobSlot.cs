/*
 * Shows the current mob and runs its side of a battle. OnEnable caches the user and game data, the
 * tower record and pooled effect prefabs, so it must run before GetDamage or Update. Init binds a
 * MobData and moves the UpdateHP subscription to it. GetDamage lowers the mob's HP, and UpdateHP
 * redraws the gauge; at zero it sends MobIsDead to the activator object. Update clears the
 * per-frame hit flags, fires the mob's timed attack through GameControl, and turns clicks or taps
 * into BeAttack calls. BeAttack makes each active party slot attack or skip.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using PathologicalGames;
using CodeStage.AntiCheat.ObscuredTypes;   //안티치트용

public class MobSlot : MonoBehaviour {
	/// <summary>
	/// Receives the MobIsDead message when the bound mob's HP reaches exactly zero.
	/// </summary>
	public GameObject activator;

	public SpriteRenderer mobSprite;
	public Text mobNameText;

	//mobHp
	public Transform hpGauge;
	public Text hpText;
	public Animator anim;
	
	public Text gradeText;

	/// <summary>
	/// Mob currently displayed. Init replaces it and moves the UpdateHP handler from the old mob to
	/// the new one.
	/// </summary>
	[HideInNormalInspector]
	public MobData mobData;
	public BoxCollider2D hitCollider;

	/// <summary>
	/// Tint of the hit lines drawn from an attacking party slot to this mob.
	/// </summary>
	private Color beAttackColor = new Color(.15f, 1f, .1f, .3f);

	/// <summary>
	/// Time.time at which Update next lets the mob attack, set to 60 / spd seconds ahead. With spd
	/// 30 the mob attacks every 2 seconds. With spd 0 the float result is infinity, so the mob
	/// never attacks.
	/// </summary>
	private float nextAttackTime; 
	/// <summary>
	/// Once set by UpdateHP, Update returns immediately until Init clears the flag for a new mob.
	/// </summary>
	private bool mobIsDead = false;

	private GameObject damageEffect;
	private GameObject damageNum;
	private GameObject damageCriticalNum;
	private GameObject deathEffect;
	private GameObject fieldUIAnchor;
	private GameObject avoidEffect;
	private GameObject coinDrop;
	private GameObject hitLine;
	private GameObject dialogueBalloon;
	
	/// <summary>
	/// Assigned only when the player position is set and is not town. When present, GetDamage adds
	/// the damage dealt to it.
	/// </summary>
	private TowerRecord tr;

	private MainCamControl camControl;
	
	private UserData ud;
	private GameData gd;

	/// <summary>
	/// Set after the first normal hit in a frame and cleared at the top of Update. While set, later
	/// hits extend the existing hit line and damage number instead of spawning new ones.
	/// </summary>
	private bool isAlreadyDamageInThisFrame = false;
	/// <summary>
	/// Same role as the flag above, but only for critical hits, so critical numbers stack
	/// separately from normal ones.
	/// </summary>
	private bool isAlreadyCriticalDamageInThisFrame = false;
	
	/// <summary>
	/// Hit point chosen for the first normal hit of a frame. Reused by later hits in that frame so
	/// merged hit lines share one end.
	/// </summary>
	private Vector3 randPos;
	
	/// <summary>
	/// Pooled damage-number objects kept so same-frame hits can add to them through Add.
	/// </summary>
	private DamageNum damageNumControl;
	private DamageNum criticalDamageNumControl;
	
	private HitLine hitLineControl;

	/// <summary>
	/// Set while the state machine is outside battle and interview. The first attack that comes due
	/// after returning only re-arms the timer.
	/// </summary>
	private bool isNotBattleTime = false;

	/// <summary>
	/// Editor-only accumulator. Once it passes 0.18 seconds, Update triggers an automatic attack
	/// round.
	/// </summary>
	private float hitTime = 0;

	/// <summary>
	/// Returns early while DataClass is not ready. Otherwise it caches everything that GetDamage,
	/// UpdateHP and Update use.
	/// </summary>
	void OnEnable () {
		//로딩 중 게임 꺼버리면 안디는 버그 해결
		if(DataClass.Instance == null)	return;

		ud = DataClass.Instance.userData;
	    		gd = DataClass.Instance.gameData;
		
		// The tower record is looked up only away from town. Elsewhere tr keeps whatever value it
		// had before.
		if(!string.IsNullOrEmpty(ud.playerPos) && ud.playerPos != "town"){
			tr = ud.GetTowerDataPlayerPos().towerRecord;
		}
		
		//프리팹들 받아옴(캐쉬화)
		damageEffect = GameObjectProvider.Instance.GetPrefabObject("damageEffect");
		damageNum = GameObjectProvider.Instance.GetPrefabObject("damageNum");
		damageCriticalNum = GameObjectProvider.Instance.GetPrefabObject("damageCriticalNum");
		deathEffect = GameObjectProvider.Instance.GetPrefabObject("deathEffect");
		avoidEffect = GameObjectProvider.Instance.GetPrefabObject("avoidEffect");
		coinDrop = GameObjectProvider.Instance.GetPrefabObject("coinDrop");
		hitLine = GameObjectProvider.Instance.GetPrefabObject("hitLine");
		dialogueBalloon = GameObjectProvider.Instance.GetPrefabObject("wordBalloon");

		fieldUIAnchor = GameObject.FindGameObjectWithTag("FieldUIAnchor");
		camControl = FindObjectOfType<MainCamControl>();
	}

   /// <summary>
   /// Call after OnEnable. Re-binding to a different mob first unsubscribes from the old one, so HP
   /// events from a finished mob no longer reach this slot.
   /// </summary>
   public void Init(MobData data, int seqPos, int fullSeq){
       if (mobData != null)                                                    //기존에 데이터가 있으면, 변경 가능성 있으므로 핸들러 해제
           mobData.OnCurrentHpChange.OnAction -= UpdateHP;

       mobData = data;

       mobSprite.sprite = mobData.GetOriginal().mobSprite;

       // For mob sequences, appends a 1-based counter. For example, seqPos 1 of fullSeq 5 shows
       // "(2/5)".
       if (fullSeq > 1)
       {
           mobNameText.text = string.Format("{0}<color=yellow>({1}/{2})</color>", Localization.Get(mobData.fullName), seqPos + 1, fullSeq);
       }
       else
       {
           mobNameText.text = string.Format("{0}", Localization.Get(mobData.fullName));
       }

       // Name colour follows grade. Boss and DevilKing share the same colour, and any other grade
       // keeps the previous colour.
       switch(mobData.gradeType)
       {
           case MobGradeType.Punk:
               mobNameText.color = Color.white;
               break;
           case MobGradeType.Cadre:
               mobNameText.color = new Color(0.4f, 0.7f, 1f, 1);
               break;
           case MobGradeType.Boss:
           case MobGradeType.DevilKing:
               mobNameText.color = new Color(1f, 0.5f, 1f, 1);
               break;
       }

       // Reset the death flag so Update runs again for the new mob.
       mobIsDead = false;

       //이벤트 핸들러 붙여줌.
       mobData.OnCurrentHpChange.OnAction += UpdateHP;
       // Draw the gauge right away; the change event only fires on later HP changes.
       UpdateHP(mobData.CurrentHp);


       if (gradeText != null)
       {
           gradeText.text = Localization.Get(mobData.gradeType.ToString().ToLower());
           switch (mobData.gradeType)
           {
               case MobGradeType.Punk:
                   gradeText.color = Color.white;
                   break;
               case MobGradeType.Cadre:
                   gradeText.color = new Color(0.4f, 0.7f, 1f, 1);
                   break;
               case MobGradeType.Boss:
               case MobGradeType.DevilKing:
                   gradeText.color = new Color(1f, 0.5f, 1f, 1);
                   break;
           }
       } 
       //다음 공격까지의 시간을 설정한다.
       nextAttackTime = Time.time + 60f / (int)mobData.stat.spd;
   }

	/// <summary>
	/// Removes the HP handler so a disabled slot ignores changes to the mob it last showed.
	/// </summary>
	void OnDisable () {
		//로딩 중 게임 꺼버리면 안디는 버그 해결
		if(DataClass.Instance == null)	return;

		//이벤트 핸들러를 떼어줌.
	    if(mobData != null)    mobData.OnCurrentHpChange.OnAction -= UpdateHP;
	}

	/// <summary>
	/// A damage of zero or less counts as a miss and only plays the avoid effect. Several hits
	/// landing in one frame are merged into one hit line, one number per kind and one sound, using
	/// the per-frame flags.
	/// </summary>
	public void GetDamage(int damage, bool isCritical, PartySlot slot){
		//현재의 랜덤 포지션 가져옴.
		Vector3 randPos = GetRandDamagePos();

		//데미지를 받았으면..
		if(damage > 0) {

			//히트라인 처리
			if(!isAlreadyDamageInThisFrame || hitLineControl == null){
				// A new line is spawned for the first normal hit of the frame, or when none exists
				// yet. Any later hit in the same frame adds a segment starting 2 units above the
				// attacker's slot.
				Transform spawnedHitLine = PoolManager.Pools["effect"].Spawn(hitLine, randPos, Quaternion.identity);
				hitLineControl = spawnedHitLine.GetComponent<HitLine>();
				hitLineControl.Init(slot.transform.position + Vector3.up * 2, randPos, beAttackColor);
			}else{
				hitLineControl.Add(slot.transform.position + Vector3.up * 2, randPos, beAttackColor);
			}


			//데미지 숫자 처리
			if(isCritical){
				// Critical numbers spawn 3 units up, above the normal ones at 2, and accumulate
				// through Add within the frame.
				if(!isAlreadyCriticalDamageInThisFrame || criticalDamageNumControl == null){
					Transform spawnedDamageNum = PoolManager.Pools["effect"].Spawn(isCritical ? damageCriticalNum : damageNum, transform.position + Vector3.up * 3, Quaternion.identity, fieldUIAnchor.transform);
					spawnedDamageNum.localScale = Vector3.one;
					criticalDamageNumControl = spawnedDamageNum.GetComponent<DamageNum>();
					criticalDamageNumControl.Init(damage);
				}else{
					criticalDamageNumControl.Add(damage);
				}
			}else{
				// Normal numbers follow the same spawn-or-add rule as criticals, tracked by the
				// normal-hit flag.
				if(!isAlreadyDamageInThisFrame || damageNumControl == null){
					Transform spawnedDamageNum = PoolManager.Pools["effect"].Spawn(isCritical ? damageCriticalNum : damageNum, transform.position + Vector3.up * 2, Quaternion.identity, fieldUIAnchor.transform);
					spawnedDamageNum.localScale = Vector3.one;
					damageNumControl = spawnedDamageNum.GetComponent<DamageNum>();
					damageNumControl.Init(damage);
				}else{
					damageNumControl.Add(damage);
				}
			}


			//타격 사운드 처리
			if(isCritical && !isAlreadyCriticalDamageInThisFrame){
				// Each sound gets a random pitch between 0.9 and 1.1, so repeated hits vary.
				DCUtility.soundPopAtOrigin("critical", UnityEngine.Random.Range(0.9f, 1.1f));
			}else if(!isAlreadyDamageInThisFrame){
				DCUtility.soundPopAtOrigin("hit", UnityEngine.Random.Range(0.9f, 1.1f));
			}

			//몬스터 맞는 애니메이션 재생
			if(!isAlreadyDamageInThisFrame){
				// Restarts the damage animation from frame 0, at most once per frame.
				anim.Play("damage", -1, 0);
			}

			//타워 정보가 있으면, 입힌 데미지 기록
			if(tr != null){
				// Keeps the running floor damage total in the tower record.
				tr.floorTotalDamage += damage;
			}

			//데미지 가한다.
			mobData.CurrentHp -= damage;
		}else{
			//회피 이펙트 생성
			
			DCUtility.soundPopAtOrigin("miss");
			
			// Misses play a sound and spawn the avoid effect under the field UI anchor.
			PoolManager.Pools["effect"].Spawn(avoidEffect, randPos, Quaternion.identity, fieldUIAnchor.transform);
		}

		//데미지 입을 때, 낮은 확률로 대사 생성
		if(UnityEngine.Random.Range(0, 100 * gd.currentParty.Count) < 10 && mobData.gradeType != MobGradeType.Interviewer){
			// The chance to speak shrinks as the party grows, since every member's hit rolls. With
			// 3 members it is 10 in 300, about 3.3 percent per hit. Interviewer mobs never speak
			// here.
			Transform balloon = PoolManager.Pools["effect"].Spawn(dialogueBalloon, randPos, Quaternion.identity, transform.parent);
			// Random.Range(1, 6) on ints yields 1 to 5. Mobs without a convID use the generic keys
			// conv-s1 to conv-s5.
			if(string.IsNullOrEmpty(mobData.GetOriginal().convID)){
				balloon.GetComponent<WordBalloon>().Init(Localization.Get("conv-s"+UnityEngine.Random.Range(1, 6)), Color.white, Color.red);
			}else{
				balloon.GetComponent<WordBalloon>().Init(Localization.Get(mobData.GetOriginal().convID+"-a"+UnityEngine.Random.Range(1, 6)), Color.white, Color.red);
			}
		}

		//업데이트 중복방지
		if(isCritical){
			// Flags are set only after the hit is processed, so the first hit of a frame always
			// spawns fresh effects.
			isAlreadyCriticalDamageInThisFrame = true;
		}else{
			isAlreadyDamageInThisFrame = true;
		}
	}

	//체력정보가 변경되었을 때 호출됨.
	void UpdateHP(int hp){
		//체력 바 이미지 바꿔줌.
		hpGauge.transform.localScale = new Vector3((float)hp / (int)mobData.stat.hp, 1, 1);
		// The gauge width above is the ratio of current to max HP; for example, 30 of 120 gives
		// 0.25.
		hpText.text = string.Format("{0}/{1}", hp, mobData.stat.hp);
		
		//죽을 때
		if(hp == 0){
			
			// The death branch needs HP to be exactly 0.
			DCUtility.soundPopAtOrigin("die");
			
			//몹이 죽었다.
			mobIsDead = true;
			
			//몹이 쥬거따
			//죽는 이펙트 생성
			PoolManager.Pools["effect"].Spawn(deathEffect, transform.position, Quaternion.identity);
			
			//몹이 죽었다고 개체에 변수를 넣어줌.
			activator.SendMessage("MobIsDead");

			//돈추가
			if(Mathf.Clamp(mobData.GetRewardGold() / 10f, 0, 10) > 0){
				// Coin count is gold / 10 clamped to 0 to 10, and the loop rounds up. For example,
				// 35 gold gives 3.5, so i runs 0 to 3 and drops 4 coins. 5 gold drops 1 coin, and
				// 0 gold plays no sound and drops nothing.
				DCUtility.soundPopAtOrigin("coin");
			}
			for (int i = 0; i < Mathf.Clamp(mobData.GetRewardGold() / 10f, 0, 10); i++)
			{
				PoolManager.Pools["effect"].Spawn(coinDrop, transform.position, Quaternion.identity);
			}
		}
	}


	/// <summary>
	/// For each active party slot, the leader (the user's first character) always attacks. Any
	/// other member attacks with a chance equal to its loyalty, so loyalty 70 means a 70 percent
	/// chance. The rest call SkipAttack, which only re-arms their own timer.
	/// </summary>
	public void BeAttack(){
		//적이 공격함.
		for (int i = 0; i < gd.partyTeam.partySlot.Length; i++)
		{
			//게임 주체 파티가 살아있다면..
			if(gd.partyTeam.partySlot[i] != null && gd.partyTeam.partySlot[i].gameObject.activeSelf){
				//파티원 자동 공격! 리더 파티원이면 무조건 공격(루얄티 자동 높음)
				if(gd.partyTeam.partySlot[i].charData == ud.charData[0] || UnityEngine.Random.Range(0, 100) < gd.partyTeam.partySlot[i].charData.finalStat.loyalty){
					//일반적인 파티원 성격
					gd.partyTeam.partySlot[i].Attack();
				}else{
					//성격이 날로 먹는 놈이라면..
					gd.partyTeam.partySlot[i].SkipAttack();
				}
			}
		}
	}

	/// <summary>
	/// Needs at least two characters. It drinks at most one potion per call: the first potion item,
	/// when any character's HP is below max HP / 3 with integer division. For example, max 100
	/// gives a threshold of 33.
	/// </summary>
	public void AutoPotion(){
		var ud = DataClass.Instance.userData;
		//포션을 쓸 전원이 있냐..
		if(ud.charData == null || ud.charData.Count <= 1) return;

		//리더를 포함해서 체력30% 이하인 유닛이 있는지 검사
		for (int i = 0; i < ud.charData.Count; i++)
		{
			//체력 30% 밑이면 포션을 먹임
			if(ud.charData[i].CurrentHp < (int)ud.charData[i].finalStat.hp / 3){
				// With no potions left, the loop keeps checking the remaining characters but uses
				// nothing.
				int potionCount = ud.ItemCount(ItemCategory.Potion);
				
				if(0 < potionCount){
					// Always uses the potion at index 0 of the potion category.
					ItemData iData = ud.ItemAt(ItemCategory.Potion, 0);
					iData.Use();
					
					//퀵 메뉴에 리프래쉬 호출
					var quickMenuInBattle = GameObject.Find("quickMenuInBattle");
					// The in-battle quick menu is refreshed only if it exists; DontRequireReceiver
					// keeps the call silent otherwise.
					if(quickMenuInBattle != null){
						quickMenuInBattle.SendMessage("Refresh", SendMessageOptions.DontRequireReceiver);
					}

					// Stop after one potion; the next call re-checks everyone.
					break;
				}
			}
		}
	}

	//랜덤한 데미지 생성 포지션을 반환하는 메소드.
	Vector3 GetRandDamagePos(){
		//이미 이번 프레임에 데미지를 입혔다면.. 방금 추출했던 포지션 반환
		if(isAlreadyDamageInThisFrame)	return randPos;

		// A new point is drawn only before the first normal hit of a frame, because critical hits
		// do not set that flag.
		randPos = DCUtility.getRandomPosFromCollider(hitCollider);
		return randPos;
	}
	
	/// <summary>
	/// Order matters. The per-frame flags are cleared before the state check, the mob attack timer
	/// runs, then player input becomes attack rounds.
	/// </summary>
	void Update(){
		//죽어있으면 리턴
		if(mobIsDead) return;
		
		//중복검사 해제
		isAlreadyDamageInThisFrame = false;
		// Cleared even when not in battle, so no stale merge carries into the next battle frame.
		isAlreadyCriticalDamageInThisFrame = false;
		
		//배틀할 시간이 아니면 리턴함.
		if(GameControl.Instance.fsm.ActiveStateName != "battle" && GameControl.Instance.fsm.ActiveStateName != "interview"){
			// Marks the pause so the first due attack after returning is skipped.
			isNotBattleTime = true;
			return;
		}
		//다음 공격 시간이 되었다면, 몹에게 공격받도록 한다.
		if(Time.time > nextAttackTime){
			// The timer is re-armed before the pause check, so the skipped tick still waits a full
			// interval.
			nextAttackTime = Time.time + 60f / (int)mobData.stat.spd;

			// Only one tick is skipped per pause.
			if(isNotBattleTime){
				isNotBattleTime = false;
				//배틀하는 시간이 아니었다면, 한 프레임 쉰 다음에 공격을 시작한다.
				return;
			}
		
			//몹이 파티 전원을 공격함.
			GameControl.Instance.MobAttckParty();

			//대사 생성(20%)
			if(UnityEngine.Random.Range(0, 100) < 20){
				// 20 percent chance per mob attack to show a line at a random point on the
				// collider.
				Transform balloon = PoolManager.Pools["effect"].Spawn(dialogueBalloon, DCUtility.getRandomPosFromCollider(hitCollider), Quaternion.identity, transform.parent);
				// Interviewers use the iattack keys. Other mobs use their convID keys, or the
				// generic conv-a keys when convID is empty.
				if(mobData.gradeType == MobGradeType.Interviewer){
					balloon.GetComponent<WordBalloon>().Init(Localization.Get("iattack"+UnityEngine.Random.Range(1, 6)), Color.black, Color.white);
				}else if(string.IsNullOrEmpty(mobData.GetOriginal().convID)){
					balloon.GetComponent<WordBalloon>().Init(Localization.Get("conv-a"+UnityEngine.Random.Range(1, 6)), Color.black, Color.white);
				}else{
					balloon.GetComponent<WordBalloon>().Init(Localization.Get(mobData.GetOriginal().convID+"-a"+UnityEngine.Random.Range(1, 6)), Color.black, Color.white);
				}
			}
		}
		
		
		//게임 객체 클릭 처리.
		//에디터에서는 마우스 인풋만.
		if(Application.isEditor){
			// In the editor, a left click or the Z or X key starts an attack round unless the
			// pointer is over UI, and resets the auto timer.
			if(Input.GetMouseButtonDown(0) || Input.GetKeyDown(KeyCode.Z) || Input.GetKeyDown(KeyCode.X)){
				//UI가 사용한 클릭이면 리턴
			    //UI 위를 클릭했다면 BeAttack()를 실행시키지 않는다.
			    if (EventSystem.current.IsPointerOverGameObject())
			        return;
				
					BeAttack();
					hitTime = 0;
			}

			// Automatic round every 0.18 seconds in the editor. AutoPotion runs first so low-HP
			// members are topped up before attacking.
			if(hitTime > 0.18f){
				//파티블록의 포션 조건과 ud.속도가 따로 놀기때문에, AutoPotion으로 리딩시킨다!
				AutoPotion();
				BeAttack();
				hitTime = 0;
			}
			
			// Grows by frame time and resets to 0 on each manual or automatic round.
			hitTime += Time.deltaTime;
		}else{
			// On devices, if any current touch is over UI, all taps are ignored for this frame.
			if(Input.touchCount > 0){
				var es = EventSystem.current;
				for (int i = 0; i < Input.touchCount; i++)
				{
				   //UI 위를 클릭했다면 BeAttack()를 실행시키지 않는다.
				    if (es.IsPointerOverGameObject(i))
				        return;
				}

				// Each touch that began this frame triggers its own attack round, so two fingers
				// give two rounds.
				for (int i = 0; i < Input.touchCount; i++)
				{
					if(Input.touches[i].phase == TouchPhase.Began) {
						BeAttack();
					}
				}
			}	
		}
	}
}
