/*
 * Runs the logo scene's main state as one coroutine. It waits out the global fade and any scene
 * transition, opens the logo panel, and steps the panel's animation coroutine one frame at a time
 * while passing on the A key as a skip. After the animation it waits for fade and transition
 * again, pauses half a second, and then starts the next scene with a global fade.
 */
using System.Collections;
using Jalrinex;

/// <summary>
/// ロゴシーンのメインステート.
/// </summary>
public class GchLogoSceneState_Main : StateBase
{
	/// <summary>
	/// ステートの処理を記述してください.
	/// </summary>
	protected override IEnumerator stateAction()
	{
		// フェードが完了するまで待つ
		while(FadeSystem.Instance.isFade(FadeSystem.eType.Global)) { yield return null; }

		while(SceneBase.IsTransitScene) { yield return null; }

		// パネルを開く
		Menu_GchLogo logo = Singleton<GchLogoSceneManager>.Instance.setActivePanel((int)GchLogoSceneManager.ePanel.Logo, true) as Menu_GchLogo;
		
		// アニメーション
		IEnumerator e = logo.run();
		JalrinexInput input = JalrinexInput.Instance();
		
		while(true)
		{
			// スキップ
			if(input.isRepeatKey(JalrinexInput.Key.A))
			{
				logo.skip();
			}
			
			// The panel's run() is stepped here by hand, so MoveNext advances it once per frame
			// and a false return ends the loop. The skip flag is set before each step.
			if(!e.MoveNext())
			{
				break;
			}
			
			yield return null;
		}

		// フェードが完了するまで待つ
		while(FadeSystem.Instance.isFade(FadeSystem.eType.Global)) { yield return null; }
		
		while(SceneBase.IsTransitScene) { yield return null; }
		
		// 0.5秒ほど待つ
		yield return new UnityEngine.WaitForSeconds( 0.5f );

		// If the game booted directly into this logo scene the next scene is Title; any other boot
		// scene is entered after the logo.
		if(Main.Instance.BootScene == SceneBase.eScene.GchLogo)
		{
			SceneBase.startNextScene(SceneBase.eScene.Title, FadeSystem.eType.Global);
		}
		else
		{
			SceneBase.startNextScene(Main.Instance.BootScene, FadeSystem.eType.Global);
		}
	}

	/// <summary>
	/// ステートの終了処理.
	/// </summary>
	protected override void endAction()
	{
		// The panel is hidden only while the manager singleton still exists.
		if(Singleton<GchLogoSceneManager>.Instance != null)
		{
			Singleton<GchLogoSceneManager>.Instance.setActivePanel((int)GchLogoSceneManager.ePanel.Logo, false);
		}
		
		base.endAction();
	}
}
