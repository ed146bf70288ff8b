/*
 * Creates the logo scene manager on load and waits for its setup coroutine. On end it shuts the
 * manager down and then destroys it.
 */
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// ロゴシーン.
/// </summary>
public class Scene_Logo : SceneBase
{

	protected override IEnumerator execute() { yield break; }
	
	protected override IEnumerator load()
	{

		// シーンマネージャ
		Singleton<LogoSceneManager>.createInstance();
		yield return StartCoroutine(Singleton<LogoSceneManager>.Instance.setup());

	}

	protected override IEnumerator end()
	{
		// end() must run before destroyInstance, while the instance can still be reached.
		Singleton<LogoSceneManager>.Instance.end();
		Singleton<LogoSceneManager>.destroyInstance();

		yield break;
	}
}
