/*
 * Title scene. load starts the title BGM, loads sprites, then creates TitleSceneManager and waits
 * for its setup; end calls the manager's end before destroying the singleton.
 */
using System.Collections;

/// <summary>
/// タイトル画面.
/// </summary>
public class Scene_Title : SceneBase
{
	/// <summary>
	/// コンストラクタ.
	/// </summary>
	public Scene_Title()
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
		// No stopBGM here; bgm_001 is started only if it is not already playing.
		if (!Sound.Instance.isPlayingBGM(Sound.eBGMRoot.bgm_001)){
			Sound.Instance.playBGM(Sound.eBGMRoot.bgm_001,true);
		}

		ResourceManager.LoadSprites();
            
		Singleton<TitleSceneManager>.createInstance();

		yield return StartCoroutine(Singleton<TitleSceneManager>.Instance.setup());
	}

	/// <summary>
	/// 破棄の実装.
	/// </summary>
	override protected IEnumerator end()
	{
		Singleton<TitleSceneManager>.Instance.end();
		Singleton<TitleSceneManager>.destroyInstance();
		yield break;
	}
}
