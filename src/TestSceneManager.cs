/*
 * Manager for the test screen. initInstance registers one state and one panel,
 * attachPanelComponent gives that panel a Menu_Test, and setup enters the main state with input
 * disabled for one frame.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// テスト画面のマネージャ.
/// </summary>
public class TestSceneManager : SceneManagerBase<TestSceneManager>
{
	public enum ePanel
	{
		TestMenu = 0,

		// 終端.
		MAX
	}

	public enum eState
	{
		// メイン制御.
		Main = 0,

		// 終端.
		MAX
	}

	/// <summary>
	/// インスタンスの初期化.
	/// </summary>
	override protected void initInstance()
	{
		// 画面のセットアップ.
		setupBase((int)eState.MAX, (int)ePanel.MAX);

		// ステートのセットアップ.
		setStateType((int)eState.Main, typeof(TestSceneState_Main));

		// パネルのロードが完了したため登録する.
		setPanel((int)ePanel.TestMenu, Resources.Load("Prefabs/Menu/TestMenu") as GameObject);
	}

	/// <summary>
	/// 終了処理.
	/// </summary>
	public override void end()
	{
		base.end();

	}

	/// <summary>
	/// パネルに対応したコンポーネントをアタッチ.
	/// </summary>
	protected override MenuBase attachPanelComponent(int panel, bool isActive, GameObject panelObj)
	{
		MenuBase component = null;

		// Any panel index other than TestMenu gets no component, and null is returned.
		switch((ePanel)panel)
		{
			case ePanel.TestMenu:
				{
					component = Libs.attachComponent<Menu_Test>(panelObj);
					break;
				}
			default:
				break;
		}

		return component;
	}

	/// <summary>
	/// セットアップ.
	/// </summary>
	public IEnumerator setup()
	{
		Main.Instance.setEnableInput(false);
		// One frame passes between disabling input and the state change; input comes back on right
		// after changeState returns.
		yield return null;
		// メインステートに遷移.
		changeState((int)eState.Main);

		Main.Instance.setEnableInput(true);
	}
}
