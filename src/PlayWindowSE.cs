/*
 * Handles window show and hide events. It returns at once when no Sound instance exists, and the
 * Show and Hidden cases currently perform no action.
 */
using UnityEngine;

[AddComponentMenu("Game/Event/Window SE")]
public class PlayWindowSE : PlayEventBase
{
	protected override void OnEvent(eEvent id)
	{
		// サウンドマネージャー がいない時はなにもしない		
		if (Sound.Instance == null)
		{
			return;
		}
		switch (id) {
			case eEvent.Show:
				break;
			// 消えたとき
			case eEvent.Hidden:
				break;
		}
	}
}
