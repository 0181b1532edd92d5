// Stand-in for the visual state machine plug-in's component (its graph lives in the scene).
using System.Collections.Generic;
using UnityEngine;

/// The host moves ActiveStateName as the graph would; sent events are recorded for it.
public class PlayMakerFSM : MonoBehaviour
{
	public string ActiveStateName { get; set; } = "";
	public List<string> sentEvents = new List<string>();

	public void SendEvent(string e)
	{
		sentEvents.Add(e);
	}
}
