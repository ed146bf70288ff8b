/*
 * Watches for a two-tap gesture that opens the debug menu. A release inside the top-left TouchSize
 * square arms it, and the next release inside the top-right square calls OnTrigger. Any other
 * second release disarms it. Nothing is checked while the menu is open.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// デバッグメニューの開始タッチ判定クラス
/// </summary>
public class DebugMenuTrigger : MonoBehaviour
{
	public Vector2 TouchSize = new Vector2( 200.0f , 200.0f );		// 開始トリガーを作る際のボタンの大きさ

	public System.Action OnTrigger = null;	// 開始タッチが完了した

	private int step_ = 0;

	private void Update()
	{
		if( DebugMenuManager.Instance == null )
		{
			return;
		}

		if( DebugMenuManager.Instance.IsEnable )
		{
			return;
		}

		switch( step_ )
		{
		case 0:
			if( Input.GetMouseButtonUp(0) )
			{
				Vector3 mouse = Input.mousePosition;
				if( mouse.x > 0.0f && mouse.x <  TouchSize.x )
				{
					// mousePosition has its origin at the bottom-left, so this range is the top
					// strip of the screen.
					if( mouse.y > Screen.height - TouchSize.y && mouse.y < Screen.height )
					{
						step_ = 1;
					}
				}
			}
			break;

		case 1:
			if( Input.GetMouseButtonUp(0) )
			{
				Vector3 mouse = Input.mousePosition;
				if( mouse.x < Screen.width && mouse.x > Screen.width - TouchSize.x )
				{
					if( mouse.y > Screen.height - TouchSize.y && mouse.y < Screen.height )
					{
						if( OnTrigger != null )
						{
							OnTrigger();
						}
					}
				}
				step_ = 0;
			}
			break;
		}
	}

}
