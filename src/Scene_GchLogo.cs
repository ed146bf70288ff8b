/*
 * Creates the logo scene manager on load and waits for its setup to switch to the main state. On
 * end it calls the manager's end() before destroying the singleton.
 */
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// ロゴシーン.
/// </summary>
public class Scene_GchLogo : SceneBase
{

	protected override IEnumerator execute() { yield break; }
	
	protected override IEnumerator load()
	{
		// シーンマネージャ
		Singleton<GchLogoSceneManager>.createInstance();
		// load finishes only after setup has completed.
		yield return StartCoroutine(Singleton<GchLogoSceneManager>.Instance.setup());
	}

	protected override IEnumerator end()
	{
		Singleton<GchLogoSceneManager>.Instance.end();
		Singleton<GchLogoSceneManager>.destroyInstance();

		yield break;
	}
}
