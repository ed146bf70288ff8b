using UnityEngine;
using System.Collections;

/// <summary>
/// コレクションシーン.
/// </summary>
public class Scene_Collection : SceneBase {
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public Scene_Collection() {
	}

	/// <summary>
	///ステートのメイン部分
	/// </summary>
	protected override IEnumerator execute() {
		yield break;
	}
	/// <summary>
	/// ロードステート
	/// アセットの読み込みなど
	/// </summary>
	protected override IEnumerator load() {
		// Keeps the track playing without a restart when the previous scene already plays the same
		// BGM.
		if (!Sound.Instance.isPlayingBGM(Sound.eBGMRoot.bgm_001)) {
			Sound.Instance.playBGM(Sound.eBGMRoot.bgm_001, true);
		}
		CollectionSceneManager.createInstance();

		// The load step does not finish until the manager's setup coroutine completes.
		yield return StartCoroutine (CollectionSceneManager.Instance.setup ());

		yield break;
	}
	/// <summary>
	/// エンドステート
	/// </summary>
	protected override IEnumerator end() {
		// end runs before the instance is destroyed, so panels and states are torn down while the
		// instance is still reachable.
		CollectionSceneManager.Instance.end();
		CollectionSceneManager.destroyInstance();

		yield break;
	}
}
