/*
 * Shows the player's normal and special blessings as two text lines, or a placeholder object when
 * neither is active. While the slot is enabled it redraws on the user data's blessing-change
 * event, and OnLocalize redraws it so the text follows the current language.
 */
using UnityEngine;
using UnityEngine.UI;

public class BlessingSlot : MonoBehaviour {
    public Text blessingNormalText;
    public Text blessingSpecialText;

    public GameObject blessingNotExistObj;

    /// <summary>
    /// Returns early while DataClass does not exist yet; the slot then neither listens nor redraws
    /// until it is enabled again.
    /// </summary>
    void OnEnable()
    {
        if (DataClass.Instance == null)
        {
            return;
        }

        DataClass.Instance.userData.OnBlessingChange.OnAction += UpdatePage;
        UpdatePage();
    }

    void OnDisable()
    {
        if (DataClass.Instance == null)
        {
            return;
        }

        DataClass.Instance.userData.OnBlessingChange.OnAction -= UpdatePage;
    }

    void OnLocalize()
    {
        UpdatePage();
    }

    void UpdatePage()
    {
        UserData data = DataClass.Instance.userData;
        bool isNormalShown = UpdateBlessingText(blessingNormalText, data.blessingNormal);
        bool isSpecialShown = UpdateBlessingText(blessingSpecialText, data.blessingSpecial);

		if(!isNormalShown && !isSpecialShown)
        {
			blessingNotExistObj.SetActive(true);
		}else{
			blessingNotExistObj.SetActive(false);
		}
    }

    

	/// <summary>
	/// For a null or None blessing, hides the text and returns false; otherwise shows it and
	/// returns true, which lets UpdatePage tell whether anything is visible.
	/// </summary>
	bool UpdateBlessingText(Text text , BlessingData data)
	{
        if (data == null || data.type == BlessingType.None)
        {
            text.gameObject.SetActive(false);
            return false;
        }

        text.gameObject.SetActive(true);


        // Gold-collect and EXP blessings are written as a multiplier, e.g. val 2 gives "x2"; every
        // other type is written as an addition, e.g. "+2". The remaining turns are inserted into
        // the localized blessingRemain format.
        if(data.type == BlessingType.GoldCollect || data.type == BlessingType.EXP)
        {
            text.text = string.Format("*{0}x{1} <color=yellow>{2}</color>", Localization.Get(data.type.ToString()), data.val, string.Format(Localization.Get("blessingRemain"), data.remainTurn));
        }
        else
        {
            text.text = string.Format("*{0}+{1} <color=yellow>{2}</color>", Localization.Get(data.type.ToString()), data.val, string.Format(Localization.Get("blessingRemain"), data.remainTurn));
        }

        return true;
	}
}
