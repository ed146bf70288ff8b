/*
 * Mini-game scene. load switches BGM to bgm_002 and creates and sets up MiniGameSceneManager; end
 * tears the manager down and stops BGM.
 */
using System.Collections;

/// <summary>
/// ミニゲーム画面.
/// </summary>
public class Scene_MiniGame : SceneBase
{
	/// <summary>
	/// コンストラクタ.
	/// </summary>
	public Scene_MiniGame()
	{
	}

	/// <summary>
	/// 処理の実装.
	/// </summary>
	override protected IEnumerator execute()
	{
		yield break;
	}

	/// <summary>
	/// ロードの実装.
	/// </summary>
	override protected IEnumerator load()
	{
		// The current BGM is stopped and bgm_002 started only when bgm_002 is not already playing,
		// so an already running bgm_002 continues uninterrupted.
		if (!Sound.Instance.isPlayingBGM(Sound.eBGMRoot.bgm_002)){
			Sound.Instance.stopBGM();
			Sound.Instance.playBGM(Sound.eBGMRoot.bgm_002,true);
		}

		Singleton<MiniGameSceneManager>.createInstance();

		yield return StartCoroutine(Singleton<MiniGameSceneManager>.Instance.setup());
	}

	/// <summary>
	/// 破棄の実装.
	/// </summary>
	override protected IEnumerator end()
	{
		Singleton<MiniGameSceneManager>.Instance.end();
		Singleton<MiniGameSceneManager>.destroyInstance();
		Sound.Instance.stopBGM();
		yield break;
	}
}
