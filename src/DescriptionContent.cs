/*
 * Assorted popup and animation components: a level-up banner whose sound plays after a delay, a
 * quick-resurrect dialog that pauses the game while open, a timed intro slideshow, and a blinking
 * pointer. The resurrect dialog checks the cost before accepting. When the party leader is
 * declined, it asks for confirmation through a nested DialogueSimple before it reports the choice.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

#region Simple LevelUp
public class SimpleLevelUp : MonoBehaviour
{
	public Image faceImage;
	public Text levelUpText;
	
	public void PopSound()
	{
		StartCoroutine(DelayPop());
	}

	public void Init(CharData data, int atkUp, int defUp, int conUp)
	{
		faceImage.sprite = data.GetOriginal().faceIconSprite;
		// The level is shown one above the stored value, and the color tags are rich-text markup
		// rendered by the Text component.
		levelUpText.text = string.Format("LV <color=lime>{0}</color> {1}<color=yellow>+{2}</color> {3}<color=yellow>+{4}</color> {5}<color=yellow>+{6}</color>",data.Level+1,Localization.Get("ATK"),atkUp,Localization.Get("DEF"),defUp,Localization.Get("CON"),conUp);
	}

	IEnumerator DelayPop()
	{
		// Half a second after PopSound the level-up sound plays. The coroutine stops if this
		// object is deactivated first.
		yield return new WaitForSeconds(0.5f);
		DCUtility.soundPopAtOrigin("levelUp",false);
	}
}
#endregion

#region Dialogue Quick Resurrect
public class DialogueQuickResurrect : DCAnimateClose
{
	private string yesSound;
	private string noSound;

	public Image charImage;
	public DCCostControl[] costControl;
	public UnityEngine.UI.Text descText;
	public GameObject partyLeaderObj;

	private System.Action<int> selectAction;
	private CharData charData;

	public GameObject confirmDlg;

	void OnEnable()
	{
		DCUtility.soundPop(gameObject,"result",false);

		// Paired with ResumeGame in OnDisable, so the game stays paused exactly while this dialog
		// is active.
		GameControl.PauseGame();

		noSound = "click";
		yesSound = "recovery";
		confirmDlg.SetActive(false);
	}

	void OnDisable()
	{
		GameControl.ResumeGame();
	}

	public void Init(CharData data, System.Action<int> handler)
	{
		selectAction = handler;
		charData = data;

		charImage.sprite = charData.GetOriginal().fullBodySprite;
		charImage.SetNativeSize();

		// Every cost display gets the same quick-resurrect cost.
		for(int i = 0; i < costControl.Length; i++)
			costControl[i].Cost = charData.GetQuickResurrectCost();

		// The party leader is the first entry in the user's character list, and it gets its own
		// description and marker.
		if(charData == DataClass.Instance.userData.charData[0])
		{
			partyLeaderObj.SetActive(true);
			descText.text = Localization.Get("crisisDesc2");
		}
		else
		{
			partyLeaderObj.SetActive(false);
			descText.text = Localization.Get("crisisDesc");
		}
	}

	public void ButtonActSelect(int selectOption) // 0:yes, 1:no
	{
		// Selections are ignored once the inherited isQuit or isKill flag is set.
		if(isQuit || isKill)
			return;

		DCUtility.soundPopAtOrigin(selectOption == 0?yesSound:noSound,false);

		UserData data = DataClass.Instance.userData;

		// With no handler the dialog just closes. Accepting without enough currency shows the shop
		// prompt and keeps this dialog open.
		if(selectAction != null)
		{
			if(selectOption == 0 && !data.IsExistCost(charData.GetQuickResurrectCost()))
			{
				NotEnoughCredit.PopNotEnoughDig(charData.GetQuickResurrectCost());
				return;
			}

			if(selectOption == 0)
				selectAction(selectOption);
			else
			{
				// 해당 캐릭터가 리더이면 확인창을 띄운다.
				if(charData == data.charData[0])
				{
					// This dialog stays open and ConfirmButtonSelect finishes the flow. Passing
					// true keeps the nested dialog alive after its selection, so it is hidden here
					// rather than destroyed.
					confirmDlg.SetActive(true);
					confirmDlg.GetComponent<DialogueSimple>().Init(ConfirmButtonSelect,true);
					return;
				}

				selectAction(selectOption);
			}
		}

		GameObjectProvider.Instance.KillObject(gameObject);
	}

	public void ConfirmButtonSelect(int selectOption)
	{
		// Option 0 on the confirmation reruns the accept path, including its cost check. Option 1
		// reports a decline and closes this dialog.
		if(selectOption == 0)
		{
			confirmDlg.SetActive(false);
			ButtonActSelect(0);
			return;
		}
		else // select option == 1.
		{
			selectAction(1);
			confirmDlg.SetActive(false);
			GameObjectProvider.Instance.KillObject(gameObject);
		}
	}
}
#endregion

#region Intro
public class Intro : MonoBehaviour
{
    public Animator anim;
    
    private float startTime;
    private float nextUpdateTime;
    
    public float titleDelay = 3;
    public float nextDelay = 3;

    void OnEnable()
    {
        startTime = Time.time;
        // The first automatic advance waits titleDelay seconds, and later ones wait nextDelay.
        nextUpdateTime = Time.time + titleDelay;
    }
    
    /// <summary>
    /// The button and the timer both advance the slides, and each advance pushes the next automatic
    /// one nextDelay seconds away. On state p4, START is sent to the game FSM instead of advancing.
    /// </summary>
    public void ButtonAct_Next()
    {
        if(anim.GetCurrentAnimatorStateInfo(0).IsName("p4")) // 마지막 창인가.
        {
            nextUpdateTime = Time.time + nextDelay;
            GameControl.Instance.fsm.SendEvent("START");
            return;
        }
        
        nextUpdateTime = Time.time + nextDelay;
        
        anim.SetTrigger("nextTrigger");
    }
    
    void Update()
    {
        if(Time.time > nextUpdateTime)
        {
            if(anim.GetCurrentAnimatorStateInfo(0).IsName("p4")) // 마지막 창인가.
            {
                nextUpdateTime = Time.time + nextDelay;
                GameControl.Instance.fsm.SendEvent("START");
                return;
            }

            nextUpdateTime = Time.time + nextDelay;
            
            anim.SetTrigger("nextTrigger");
        }
    }
}
#endregion

public class ButtonPointAnim : MonoBehaviour
{
	public float intervalTime = 0.3f;
	public float offset = 4;
	public RectTransform pointObject;
	public bool x = true;
	public bool y = false;

	private Vector2 originalPos;

	private float oldRealTime;
	private float realDelta;
	private float timer;
	private bool currentStat;

	void Awake()
	{
		if(pointObject == null)
			pointObject = transform as RectTransform;

		originalPos = pointObject.anchoredPosition;
		timer = 0;
		oldRealTime = Time.realtimeSinceStartup;
	}

	void Update()
	{
		// Real time is used instead of Time.deltaTime, so the blink is unaffected by
		// Time.timeScale.
		realDelta = Time.realtimeSinceStartup - oldRealTime;
		timer += realDelta;
		oldRealTime = Time.realtimeSinceStartup;

		if(timer > intervalTime)
		{
			currentStat = !currentStat;
			// Every intervalTime seconds the pointer alternates between its original position and
			// that position shifted by offset on the enabled axes, e.g. offset 4 on x only toggles
			// between x and x+4.
			pointObject.anchoredPosition = currentStat?originalPos:originalPos + new Vector2(x?offset:0, y?offset:0);
			timer = 0;
		}
	}
}
