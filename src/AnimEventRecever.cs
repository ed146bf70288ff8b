/*
 * Passes each animation event's string code to OnEventCB, and drops the event when no callback is
 * assigned.
 */
using UnityEngine;

[AddComponentMenu("Game/UI/AnimEventRecever")]
public class AnimEventRecever : MonoBehaviour {
	public delegate void OnEvent(string event_code);
	public OnEvent OnEventCB;

	public void onEvent(string event_code)
	{
		if(OnEventCB != null) {
			OnEventCB(event_code);
		}
	}
}
