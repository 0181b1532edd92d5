/*
 * Shows a damage number that Init sets and Add accumulates, e.g. Init(5) then Add(3) shows 8.
 */
using UnityEngine;
using UnityEngine.UI;

public class DamageNum : MonoBehaviour
{
	public Text damageNumText;

	private int damage;

	// Use this for initialization
	public void Init(int num)
	{
		damage = num;
		damageNumText.text = num.ToString();
	}

	public void Add(int num)
	{
		damage = damage + num;
		damageNumText.text = damage.ToString();
	}
}
