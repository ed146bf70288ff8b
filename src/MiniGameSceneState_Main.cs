/*
 * Main state of the mini-game screen. It opens the mini-game panel and waits until the global fade
 * and any scene transition have finished. It then loops: it installs a callback on the panel,
 * polls each frame until that callback records a button, and dispatches the choice to a
 * MiniGameSceneManager coroutine. Back, or an unrecognised button, leaves the loop; every other
 * choice starts its coroutine and goes back to listening.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// ミニゲーム画面のメインステート.
/// </summary>
public class MiniGameSceneState_Main : StateBase
{
	/// <summary>
	/// コンストラクタ.
	/// </summary>
	public MiniGameSceneState_Main()
	{
	}

	/// <summary>
	/// ステートの処理.
	/// </summary>
	protected override IEnumerator stateAction()
	{
		// メニューを開く.
		var minigame = Singleton<MiniGameSceneManager>.Instance.setActivePanel((int)MiniGameSceneManager.ePanel.MiniGame, true) as Menu_MiniGame;

		while (FadeSystem.Instance.isFade(FadeSystem.eType.Global))
		{
			yield return null;
		}

		// 遷移中は待機.
		while (SceneBase.IsTransitScene)
		{
			yield return null;
		}

		while (true)
		{
			// MAX means no button has been pressed yet. The callback overwrites it, and the poll
			// below exits at its next check. The lambda captures this per-iteration local, so each
			// pass replaces OnDecideCB with one bound to a fresh variable.
			var now_btn = Menu_MiniGame.eBtn.MAX;

			minigame.OnDecideCB = (Menu_MiniGame.eBtn btn) =>
			{
				now_btn = btn;
			};

			while (true)
			{
				if (now_btn != Menu_MiniGame.eBtn.MAX)
				{
					break;
				}
				yield return null;
			}
			bool while_break = false;
			// Coroutines below are started, not awaited, so a button pressed while one is still
			// running is picked up by the next pass.
			switch (now_btn)
			{
				case Menu_MiniGame.eBtn.Back:
					{
						StartCoroutine(Singleton<MiniGameSceneManager>.Instance.backGachaScene());
						while_break = true;
						break;
					}
				case Menu_MiniGame.eBtn.Goo:
					{
                        // Before a hand is played, se_1001 and se_1003 are stopped if they are
                        // still playing; Choki and Par repeat the same step.
                        if (Sound.Instance.isPlayingSE(Sound.eSERoot.se_1001))
                        {
                            Sound.Instance.stopSE(Sound.eSERoot.se_1001);
                        }
                        if (Sound.Instance.isPlayingSE(Sound.eSERoot.se_1003))
                        {
                            Sound.Instance.stopSE(Sound.eSERoot.se_1003);
                        }
                        StartCoroutine(Singleton<MiniGameSceneManager>.Instance.startPattern((int)JankenPattern.GOO));
						break;
					}
				case Menu_MiniGame.eBtn.Choki:
					{
                        if (Sound.Instance.isPlayingSE(Sound.eSERoot.se_1001))
                        {
                            Sound.Instance.stopSE(Sound.eSERoot.se_1001);
                        }
                        if (Sound.Instance.isPlayingSE(Sound.eSERoot.se_1003))
                        {
                            Sound.Instance.stopSE(Sound.eSERoot.se_1003);
                        }
                        StartCoroutine(Singleton<MiniGameSceneManager>.Instance.startPattern((int)JankenPattern.CHOKI));
 						break;
					}
				case Menu_MiniGame.eBtn.Par:
					{
                        if (Sound.Instance.isPlayingSE(Sound.eSERoot.se_1001))
                        {
                            Sound.Instance.stopSE(Sound.eSERoot.se_1001);
                        }
                        if (Sound.Instance.isPlayingSE(Sound.eSERoot.se_1003))
                        {
                            Sound.Instance.stopSE(Sound.eSERoot.se_1003);
                        }
                        StartCoroutine(Singleton<MiniGameSceneManager>.Instance.startPattern((int)JankenPattern.PA));
						break;
					}
				case Menu_MiniGame.eBtn.Continue:
					{
						StartCoroutine(Singleton<MiniGameSceneManager>.Instance.startContinue((int)Continue.CONINUE));
						break;
					}
				case Menu_MiniGame.eBtn.Stop:
					{
						StartCoroutine(Singleton<MiniGameSceneManager>.Instance.startContinue(1));
						break;
					}
				case Menu_MiniGame.eBtn.TapButton:
					{
						StartCoroutine(Singleton<MiniGameSceneManager>.Instance.TapStart());
						break;
					}
				default:
					{
						UnityEngine.Debug.LogError("Gacha menu unknown.");
						while_break = true;
						break;
					}
			}
			now_btn = Menu_MiniGame.eBtn.MAX;
			if (while_break)
			{
				break;
			}
		} 
	}

	protected override void endAction()
    {
        // Hiding the panel is skipped when the manager singleton is null.
        if (Singleton<MiniGameSceneManager>.Instance != null)
		{
			Singleton<MiniGameSceneManager>.Instance.setActivePanel((int)MiniGameSceneManager.ePanel.MiniGame, false);
		}
		base.endAction();
	}
}
