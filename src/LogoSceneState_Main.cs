/*
 * Runs the logo scene's main state. It waits for the global fade and any scene transition, opens
 * the logo panel and starts its animation, and passes on the A key as a skip until the panel
 * reports it has ended. It then waits for fade and transition again, pauses half a second and
 * starts the next scene.
 */
using System.Collections;
using Jalrinex;

/// <summary>
/// ロゴシーンのメインステート.
/// </summary>
public class LogoSceneState_Main : StateBase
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
		Menu_Logo logo = Singleton<LogoSceneManager>.Instance.setActivePanel((int)LogoSceneManager.ePanel.Logo, true) as Menu_Logo;
		
		// アニメーション
		logo.run();
		JalrinexInput input = JalrinexInput.Instance();
		
		while(true)
		{
			// スキップ
			if(input.isRepeatKey(JalrinexInput.Key.A))
			{
				logo.skip();
			}
			
			// isEnd() is based on elapsed time since run(), so it is polled once per frame. A skip
			// can move that start time back so the loop ends sooner.
			if(logo.isEnd())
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

		// Booting straight into this scene leads to Title; otherwise the boot scene follows the
		// logo.
		if(Main.Instance.BootScene == SceneBase.eScene.Logo)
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
		if(Singleton<LogoSceneManager>.Instance != null)
		{
			Singleton<LogoSceneManager>.Instance.setActivePanel((int)LogoSceneManager.ePanel.Logo, false);
		}
		
		base.endAction();
	}
}
