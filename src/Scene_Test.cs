using System.Collections;

/// <summary>
/// テスト画面.
/// </summary>
public class Scene_Test : SceneBase
{
	/// <summary>
	/// コンストラクタ.
	/// </summary>
	public Scene_Test()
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
		// Create the singleton first; setup below runs on this instance.
		Singleton<TestSceneManager>.createInstance();

		yield return StartCoroutine(Singleton<TestSceneManager>.Instance.setup());
	}

	/// <summary>
	/// 破棄の実装.
	/// </summary>
	override protected IEnumerator end()
	{
		// Call end on the manager before destroying the singleton, since end runs on the instance.
		Singleton<TestSceneManager>.Instance.end();
		Singleton<TestSceneManager>.destroyInstance();
		yield break;
	}
}
