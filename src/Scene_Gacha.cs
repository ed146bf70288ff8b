/*
 * Loads the gacha scene. It starts BGM 001 looping, creates the GachaSceneManager singleton, and
 * waits for that manager's setup coroutine. end() shuts the manager down and then destroys it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// ガチャのシーン.
/// </summary>
public class Scene_Gacha : SceneBase
{

	protected override IEnumerator execute() { yield break; }
	
	protected override IEnumerator load()
	{
		// This check keeps BGM that is already playing from restarting.
		if(!Sound.Instance.isPlayingBGM(Sound.eBGMRoot.bgm_001))
		{
			Sound.Instance.playBGM(Sound.eBGMRoot.bgm_001, true);
		}
		// シーンマネージャ
		Singleton<GachaSceneManager>.createInstance();
		yield return StartCoroutine(Singleton<GachaSceneManager>.Instance.setup());
	}

	protected override IEnumerator end()
	{
		Singleton<GachaSceneManager>.Instance.end();
		Singleton<GachaSceneManager>.destroyInstance();

		yield break;
	}
}
