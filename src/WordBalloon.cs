/*
 * Sets a speech balloon's text, text color and background color in one call.
 */
using UnityEngine;
using UnityEngine.UI;

public class WordBalloon : MonoBehaviour
{
	public Text dialogueText;
	public Image balloonImage;

	public void Init(string dialogue,Color wordColor, Color balloonColor)
	{
		dialogueText.text = dialogue;
		dialogueText.color = wordColor;
		balloonImage.color = balloonColor;
	}
}
