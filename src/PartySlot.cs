/*
 * Shows one party member and runs its combat timing. OnEnable caches the prefabs and game data,
 * and must run before Init. Init binds a CharData and subscribes to its HP, exp and level events,
 * which keep the gauges, level text and heal or level-up effects current. Update fires Attack when
 * this member's randomized timer comes due; MobSlot.BeAttack also calls Attack or SkipAttack, and
 * both re-arm the timer. GetDamage and GetHill change HP, and HP 0 sends CharDead with this slot
 * to the activator.
 */
using UnityEngine;
using UnityEngine.UI;
using PathologicalGames;
using CodeStage.AntiCheat.ObscuredTypes;   //안티치트용


public class PartySlot : MonoBehaviour {
	/// <summary>
	/// Receives the CharDead message, with this slot as the argument, when HP reaches exactly 0.
	/// </summary>
	public GameObject activator;

	public SpriteRenderer playerSprite;
	public Transform hpGauge;
	public Transform expGauge;
	public GameObject leaderMarkObj; //리더 파티원 표시를 위한 오브젝트
	public Text lvText;
	public Animator anim;

	/// <summary>
	/// Taken from this object in OnEnable. Hit lines and effects land at random points inside it.
	/// </summary>
	private BoxCollider2D hitCollider;   //데미지 이펙트 생성을 위한 콜라이더
	[HideInNormalInspector]
	public CharData charData;
	/// <summary>
	/// Deep copy of stat made at Init and after each level-up. UpdateLv subtracts it to show the
	/// gains.
	/// </summary>
	private CharStat oldStat; // 이전 레벨업 직전 스텟을 체크해 차이를 구할 때에 사용

	private int oldHp = -1; // -1은 초기화되기 전 HP값이고, 이후 HP를 체크해 힐 여부를 검사할 때에 사용.

	/// <summary>
	/// Time.time at which Update next calls Attack.
	/// </summary>
	private float nextAttackTime;

	private GameObject damageEffect;
	private GameObject damageNum;
	private GameObject damageCriticalNum;
	private GameObject damageHillNum;
	private GameObject deathEffect;
	private GameObject fieldUIAnchor;
	private GameObject avoidEffect;
	private GameObject coinDrop;
	private GameObject hitLine;
	private GameObject dialogueBalloon;
	private GameObject healEffect;
	
	/// <summary>
	/// Same pause rule as the mob: after leaving battle, the first due tick only clears this flag.
	/// </summary>
	private bool isNotBattleTime = false;
	
	private GameData gd;

	private MainCamControl camControl;

	/// <summary>
	/// Resetting oldHp means the first HP update after enabling never shows a heal effect.
	/// </summary>
	void OnEnable(){
		hitCollider = GetComponent<BoxCollider2D>();
		damageEffect = GameObjectProvider.Instance.GetPrefabObject("damageEffect");
		damageNum = GameObjectProvider.Instance.GetPrefabObject("damageNum");
		damageCriticalNum = GameObjectProvider.Instance.GetPrefabObject("damageCriticalNum");
		damageHillNum = GameObjectProvider.Instance.GetPrefabObject("damageHillNum");
		deathEffect = GameObjectProvider.Instance.GetPrefabObject("deathEffect");
		avoidEffect = GameObjectProvider.Instance.GetPrefabObject("avoidEffect");
		coinDrop = GameObjectProvider.Instance.GetPrefabObject("coinDrop");
		hitLine = GameObjectProvider.Instance.GetPrefabObject("hitLine");
		dialogueBalloon = GameObjectProvider.Instance.GetPrefabObject("wordBalloon");
		healEffect = GameObjectProvider.Instance.GetPrefabObject("healEffect");

		fieldUIAnchor = GameObject.FindGameObjectWithTag("FieldUIAnchor");
		camControl = FindObjectOfType<MainCamControl>();
		
		oldHp = -1;
		gd = DataClass.Instance.gameData;
	}

	//파티원 정보가 초기화되었을 때, 이벤트 핸들러 해제해줌
	void OnDisable(){
		// Clears charData after unhooking, so a later Init has no stale handlers to remove.
		if(charData != null){
			charData.OnCurrentHpChange.OnAction -= UpdateHp;
			charData.OnExpChange.OnAction -= UpdateExp;
			charData.OnLevelChange.OnAction -= UpdateLv;
			charData = null;
		}
	}

   /// <summary>
   /// Null data hides the slot and leaves it unbound. Otherwise handlers are moved to the new
   /// character, the gauges are drawn once, and the attack timer starts.
   /// </summary>
   public void Init(CharData data){
       // 혹시 남아있을 이벤트 핸들러를 해제시킨다.
       if (charData != null)
       {
           charData.OnCurrentHpChange.OnAction -= UpdateHp;
           charData.OnExpChange.OnAction -= UpdateExp;
           charData.OnLevelChange.OnAction -= UpdateLv;
       }

       if (data == null)
       {
           gameObject.SetActive(false);
           return;
       }

       oldHp = -1;

       charData = data;
       // Snapshot taken before any level-up, so the first level-up shows gains from this point.
       oldStat = DCUtility.DeepCopy(charData.stat);
       charData.OnCurrentHpChange.OnAction += UpdateHp;
       charData.OnExpChange.OnAction += UpdateExp;
       charData.OnLevelChange.OnAction += UpdateLv;

       // oldHp is -1 here, so this first draw spawns no heal effect.
       UpdateHp(charData.CurrentHp);
       UpdateExp(charData.Exp);

       //리더 마크 표시
       leaderMarkObj.SetActive(DataClass.Instance.userData.charData[0] == charData);
        
       // Level is stored 0-based; level 0 displays as 1.
       lvText.text = (charData.Level + 1).ToString();

       gameObject.SetActive(true);

       if (anim != null)
       {
           anim.Play("idle");
       }

       playerSprite.sprite = charData.GetOriginal().fullBodySprite;

       //다음 공격까지의 시간을 설정한다.
       nextAttackTime = GetNextAttackTime();
   }
	
	//다음 공격까지의 시간을 반환하는 함수
	float GetNextAttackTime(){
		// Interval is 60 / spd seconds times a random 0.5 to 1.5, added to the current time. For
		// example, spd 30 gives 2 seconds, so 1 to 3 seconds. Returns -1 when no character is
		// bound.
		if(charData == null)	return -1;

		//임시 공속 만들기 (1분에 ㅇㅇ회)
		return (60f / charData.stat.spd) * UnityEngine.Random.Range(0.5f, 1.5f) + Time.time;
	}

	void GetExp(int exp){
		// Ignored when no character is bound.
		if(charData == null)		return;

		charData.Exp += exp;
	}

	public void GetDamage(int damage, bool isCritical, MobSlot slot){
		// A character at 0 HP ignores further hits.
		if(charData.CurrentHp == 0)			return;

		Vector3 randPos = DCUtility.getRandomPosFromCollider(hitCollider);

		if(damage > 0) {
			//히트라인 생성
			Transform spawnedHitLine = PoolManager.Pools["effect"].Spawn(hitLine, randPos, Quaternion.identity);
			// Every hit spawns its own red line from 2 units above the mob; hits are not merged
			// per frame as on the mob side.
			spawnedHitLine.GetComponent<HitLine>().Init(slot.transform.position + Vector3.up * 2, randPos, Color.red);

			//데미지 숫자 생성
			Transform spawnedDamageNum = PoolManager.Pools["effect"].Spawn(isCritical ? damageCriticalNum : damageNum, transform.position + Vector3.up * 3, Quaternion.identity, fieldUIAnchor.transform);
			spawnedDamageNum.localScale = Vector3.one;
			spawnedDamageNum.GetComponent<DamageNum>().Init(damage);

			if(isCritical){
				// Pitch range is 0.7 to 0.9, lower than the mob's hit sounds.
				DCUtility.soundPopAtOrigin("critical", UnityEngine.Random.Range(0.7f, 0.9f));
			}else{
				DCUtility.soundPopAtOrigin("hit", UnityEngine.Random.Range(0.7f, 0.9f));
			}

			//파티원 피격 에니메이션 재생
			anim.Play("damage", -1, 0);

			//데미지를 적용시킨다.
			charData.CurrentHp -= damage;
		}else{
			//회피 이펙트 생성
			PoolManager.Pools["effect"].Spawn(avoidEffect, randPos, Quaternion.identity, fieldUIAnchor.transform);
		}


		//데미지 입을 때, 대사 생성(30%)
		if(UnityEngine.Random.Range(0, 100) < 30){
			// 30 percent chance per hit to speak. In the interview state the iscream keys are used
			// instead of conv-s.
			Transform balloon = PoolManager.Pools["effect"].Spawn(dialogueBalloon, randPos, Quaternion.identity, transform.parent);
			if(GameControl.Instance.fsm.ActiveStateName == "interview"){
				balloon.GetComponent<WordBalloon>().Init(Localization.Get("iscream"+UnityEngine.Random.Range(1, 6)), Color.white, Color.red);
			}else{
				balloon.GetComponent<WordBalloon>().Init(Localization.Get("conv-s"+UnityEngine.Random.Range(1, 6)), Color.white, Color.red);
			}
		}
	}

	public void GetHill(int hill){
		// A character at 0 HP cannot be healed. Raising CurrentHp fires UpdateHp, which spawns the
		// heal effect because HP went up.
		if(charData.CurrentHp == 0)			return;

		//데미지 숫자 생성
		Transform spawnedDamageNum = PoolManager.Pools["effect"].Spawn(damageHillNum, transform.position + Vector3.up * 3, Quaternion.identity, fieldUIAnchor.transform);
		spawnedDamageNum.localScale = Vector3.one;
		spawnedDamageNum.GetComponent<DamageNum>().Init(hill);

		//파티원 피격 에니메이션 재생
		anim.Play("damage", -1, 0);

		//힐을 적용시킨다.
		charData.CurrentHp += hill;
	}

	/// <summary>
	/// After the first value, any rise in HP spawns the heal effect. HP 0 sends CharDead every time
	/// it is reported.
	/// </summary>
	void UpdateHp(int hp){
		//현재 체력이 증가했다면, 힐 이펙트 생성
		if(oldHp != -1){
			if(hp > oldHp){
				PoolManager.Pools["effect"].Spawn(healEffect, transform.position, Quaternion.identity);
			}
		}

		// Width is the ratio of HP to finalStat.hp; for example, 45 of 90 gives 0.5.
		hpGauge.localScale = new Vector3((float)hp / (int)charData.finalStat.hp, 1, 1);

		//죽었는지 체크해야됨.
		if(hp == 0){
			activator.SendMessage("CharDead", this);
		}

		// Stored last, so the next call compares against this value.
		oldHp = hp;
	}
	void UpdateExp(int exp){
		AppData ad = DataClass.Instance.appData;

		// Width is exp divided by what reqExpAtLevel gives for the current level; for example, 50
		// of 200 gives 0.25.
		expGauge.localScale = new Vector3(exp / ad.reqExpAtLevel.Evaluate(charData.Level), 1, 1);
	}
	void UpdateLv(int level){
		// The leader returns here, so its level text is not changed by this handler. Other members
		// need a ToasterMessage in the scene and a created prefab before their text updates.
		if(charData == DataClass.Instance.userData.charData[0])	return;

		ToasterMessage tm = FindObjectOfType<ToasterMessage>();
		if(tm == null)	return;

		GameObject levelUP = GameObjectProvider.Instance.InstancePrefab("simpleLevelUp", null, tm.storeAnchor.gameObject);
		if(levelUP == null)	return;

		lvText.text = (level + 1).ToString();
		// The popup shows atk, def and con gains as the current stat minus the snapshot.
		levelUP.GetComponent<SimpleLevelUp>().Init(charData, charData.stat.atk - oldStat.atk, charData.stat.def - oldStat.def, charData.stat.con - oldStat.con);

		tm.SetObject(levelUP.transform);

		// Snapshot refreshed so the next level-up shows only its own gains.
		oldStat = DCUtility.DeepCopy(charData.stat);
	}

	public void Attack(){
		//다음 공격 시간을 새로 설정. 각각의 다른 시간 공속을 주기위해서.
		nextAttackTime = GetNextAttackTime();

		//죽었으면 리턴
		if(charData.currentHp == 0)	return;

		//몬스터가 죽었으면 리턴
		if(gd.mobTeam != null && gd.mobTeam.mobSlot != null && gd.mobTeam.mobSlot.gameObject.activeSelf){
			anim.Play("attack", -1, 0);

			GameControl.Instance.CharAttackMob(charData);

			//낮은 확률로 대사 나오게 한다.
			if(UnityEngine.Random.Range(0, 100) < 10 && GameControl.Instance.fsm.ActiveStateName == "battle"){
				// 10 percent chance of a line, only in the battle state and not during interviews.
				Transform balloon = PoolManager.Pools["effect"].Spawn(dialogueBalloon, transform.position + Vector3.up * 4, Quaternion.identity, transform.parent);
				balloon.GetComponent<WordBalloon>().Init(Localization.Get("conv-a"+UnityEngine.Random.Range(1, 6)), Color.black, Color.white);
			}
		}

	}
	/// <summary>
	/// Used by BeAttack for members that skip their turn; only the timer is re-rolled.
	/// </summary>
	public void SkipAttack(){
		//다음 공격 시간을 새로 설정. 각각의 다른 시간 공속을 주기위해서.
		nextAttackTime = GetNextAttackTime();
	}

	void Update(){
		//배틀할 시간이 아니면 리턴함.
		if(GameControl.Instance.fsm.ActiveStateName != "battle" && GameControl.Instance.fsm.ActiveStateName != "interview"){
			isNotBattleTime = true;
			return;
		}
		//다음 공격 시간이 되었다면, 공격시킨다.
		if(Time.time > nextAttackTime){
			// The timer is not re-armed here, so Attack follows on the next frame.
			if(isNotBattleTime){
				isNotBattleTime = false;
				//배틀하는 시간이 아니었다면, 한 프레임 쉰 다음에 공격을 시작한다.
				return;
			}
		
			//공격
			Attack();
		}
	}
}
