/*
 * Test screen state: it waits for the global fade and any scene transition to end, then shows the
 * test menu panel once and finishes.
 */
using UnityEngine;
using System.Collections;

public class TestSceneState_Main : StateBase
{
	/// <summary>
	/// コンストラクタ.
	/// </summary>
	public TestSceneState_Main()
	{
	}

	/// <summary>
	/// ステートの処理.
	/// </summary>
	protected override IEnumerator stateAction()
	{
		while (FadeSystem.Instance.isFade(FadeSystem.eType.Global))
		{
			yield return null;
		}

		// 遷移中は待機.
		while (SceneBase.IsTransitScene)
		{
			yield return null;
		}

		// メニューを開く.
		Singleton<TestSceneManager>.Instance.setActivePanel((int)TestSceneManager.ePanel.TestMenu, true);
	}

	protected override void endAction()
    {

		base.endAction();
	}
}
