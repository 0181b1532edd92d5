/*
 * Three dialog components sharing one pattern. On enable each plays a pop sound, registers as
 * GameControl.activeDialogue and resets its click sounds, and on disable it clears that
 * registration. A caller Inits a handler, and a button calls ButtonActSelect with 0 for yes or 1
 * for no. That call plays the matching sound, calls the handler and destroys the dialog through
 * GameObjectProvider, unless DialogueSimple was told to stay alive. DialogueSimpleEvent also sends
 * a configured FSM event first.
 */
using System;
using UnityEngine;

#region Dialogue
/// <summary>
/// General yes/no dialog; the no button is hidden when noText is empty.
/// </summary>
public class Dialogue : DCAnimateClose
{
	public UnityEngine.UI.Text titleText;
	public UnityEngine.UI.Text descText;
	public UnityEngine.UI.Text yesText;
	public UnityEngine.UI.Text noText;
	public UnityEngine.UI.Image iconImage;
	public GameObject noBtnObject;

	private string yesSound;
	private string noSound;

	private System.Action<int> selectAction;

	void OnEnable()
	{
		DCUtility.soundPop(this.gameObject,"pop",false);

		GameControl.activeDialogue = gameObject;

		// Sounds reset on each enable, so overrides from an earlier Init do not carry over.
		noSound = yesSound = "click";
	}

	void OnDisable()
	{
		GameControl.activeDialogue = null;
	}

	public void Init(string title, Sprite icon, string desc, string yesText, string noText, System.Action<int> handler, string yesSound = "", string noSound = "")
	{
		titleText.text = title;
		descText.text = desc;
		this.yesText.text = yesText;
		this.noText.text = noText;
		// A null or empty noText hides the no button, which leaves a one-button notice.
		noBtnObject.SetActive(!string.IsNullOrEmpty(noText));

		if(icon == null)
		{
			iconImage.gameObject.SetActive(false);
		}
		else
		{
			iconImage.gameObject.SetActive(true);
			iconImage.sprite = icon;
			iconImage.SetNativeSize();
		}

		selectAction = handler;

		// An empty sound name keeps the default click.
		if(!string.IsNullOrEmpty(yesSound))
			this.yesSound = yesSound;
		if(!string.IsNullOrEmpty(noSound))
			this.noSound = noSound;
	}

	public void ButtonActSelect(int selectOption) // 0:yes, 1:no
	{
		DCUtility.soundPopAtOrigin(selectOption == 0?yesSound:noSound,false);

		if(selectAction != null)
			selectAction(selectOption);

		GameObjectProvider.Instance.KillObject(gameObject);
	}
}
#endregion

#region Simple Dialogue
/// <summary>
/// simple dlg for our fsm.
/// </summary>
public class DialogueSimple : DCAnimateClose
{
	private string yesSound;
	private string noSound;
	private bool dontKiilWithSelect;

	private System.Action<int> selectAction;

	void OnEnable()
	{
		DCUtility.soundPop(this.gameObject,"pop",false);

		GameControl.activeDialogue = gameObject;

		noSound = yesSound = "click";
	}

	void OnDisable()
	{
		GameControl.activeDialogue = null;
	}

	public void Init(System.Action<int> handler, bool dontKiilWithSelect = false)
	{
		this.dontKiilWithSelect = dontKiilWithSelect;
		selectAction = handler;
	}

	public void ButtonActSelect(int selectOption) // 0:yes, 1:no
	{
		DCUtility.soundPopAtOrigin(selectOption == 0?yesSound:noSound,false);

		if(selectAction != null)
			selectAction(selectOption);

		// With dontKiilWithSelect the object stays alive, and the caller must hide it, as the
		// resurrect dialog does.
		if(!dontKiilWithSelect)
			GameObjectProvider.Instance.KillObject(gameObject);
	}
}
#endregion

#region Simple Dialogue Event
public class DialogueSimpleEvent : DCAnimateClose
{
	private string yesSound;
	private string noSound;
	public string yesEvent;
	public string noEvent;

	private System.Action<int> selectAction;

	void OnEnable()
	{
		DCUtility.soundPop(this.gameObject,"pop",false);

		GameControl.activeDialogue = gameObject;

		noSound = yesSound = "click";
	}

	void OnDisable()
	{
		GameControl.activeDialogue = null;
	}

	public void Init(System.Action<int> handler)
	{
		selectAction = handler;
	}

	public void ButtonActSelect(int selectOption) // 0:yes, 1:no
	{
		DCUtility.soundPopAtOrigin(selectOption == 0?yesSound:noSound,false);

		// The FSM event is sent before the handler runs, and an empty event name sends nothing.
		if(selectOption == 0 && !string.IsNullOrEmpty(yesEvent))
			GameControl.Instance.fsm.SendEvent(yesEvent);
		else if(selectOption == 1 && !string.IsNullOrEmpty(noEvent))
			GameControl.Instance.fsm.SendEvent(noEvent);

		if(selectAction != null)
			selectAction(selectOption);

		GameObjectProvider.Instance.KillObject(gameObject);
	}
}
#endregion
