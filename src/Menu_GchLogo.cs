/*
 * Shows the Icon child as a fade-in, a hold and a fade-out, driven as a coroutine that the caller
 * steps each frame. skip() sets a flag that cuts short the first two phases.
 */
using System.Collections;
using UnityEngine.UI;
using Jalrinex;

/// <summary>
/// Sprite風味付けパネルスクリプト
/// </summary>
public class Menu_GchLogo : MenuBase
{
	private const float SKIP_TIME = 4.5f;
	private const float END_TIME = 8f;

	public float PublicFloat
	{
		get;
		private set;
	}	// 本当はPublicではないですがなんらかのアノテーションを付けるまで回避として定義
	private bool is_skip_;

	/// <summary>
	/// 初期化
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		
		is_skip_ = false;
		
		// アニメ
		UnityEngine.Transform tr = transform;
		// The icon starts hidden so nothing appears before run() begins.
		Libs.SetActive(Libs.getChildGameObject(tr, "Icon"), false);
	}

	/// <summary>
	/// 演出開始
	/// </summary>
	public IEnumerator run()
	{
		UnityEngine.Transform tr = transform;
		UnityEngine.GameObject IconObje = Libs.getChildGameObject(tr, "Icon");

		Libs.SetActive(IconObje, true);
		UnityEngine.CanvasGroup canvas = Libs.attachComponent<UnityEngine.CanvasGroup>(IconObje);
		IEnumerator e =  UGUILibs.animCanvasGroupAlpha(canvas, 2f, 0f, 1f);
		while(e.MoveNext())
		{
			if(is_skip_)
			{
				break;
			}
			yield return null;
		}
		// A skip can break out of the fade-in partway, so alpha is forced to full here.
		canvas.alpha = 1f;

		e = Libs.animWait(1f);
		while(e.MoveNext())
		{
			if(is_skip_)
			{
				break;
			}
			yield return null;
		}
		// This phase does not check is_skip_, so a skip never shortens the fade-out.
		e = UGUILibs.animCanvasGroupAlpha(canvas, 1f, 1f, 0f);
		while(e.MoveNext())
		{
			yield return null;
		}
		canvas.alpha = 0f;
	}
	
	/// <summary>
	/// スキップ
	/// </summary>
	public void skip()
	{
		is_skip_ = true;
	}
}
