/*
 * Empty MonoBehaviour whose Start and Update do nothing.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.UI;

public class TempleBuySlot : MonoBehaviour {

	void Start () {
	
	}

	void Update () {
	
	}
}
