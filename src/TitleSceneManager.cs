/*
 * Title screen manager. initInstance registers the main state and the title panel prefab,
 * attachPanelComponent puts a Menu_Title on that panel, and setup switches to the main state
 * within one call. startMainScene, started by the main state on Start, hides any selected ad,
 * fades out and moves to the gacha scene. Update, running every frame, offers an exit confirmation
 * on Escape.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// タイトル画面のマネージャ.
/// </summary>
public class TitleSceneManager : SceneManagerBase<TitleSceneManager>
{
	public enum ePanel
	{
		Title = 0,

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
		setStateType((int)eState.Main, typeof(TitleSceneState_Main));

		// パネルのロードが完了したため登録する.
		setPanel((int)ePanel.Title, Resources.Load(ResourcesPath.Prefabs.Menu.Title.Main) as GameObject);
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

		switch ((ePanel)panel)
		{
			case ePanel.Title:
				{
					component = Libs.attachComponent<Menu_Title>(panelObj);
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
		// Nothing yields between disabling input, changing state and re-enabling it, so input is
		// off only for the duration of changeState.
		Main.Instance.setEnableInput(false);

		// メインステートに遷移.
		changeState((int)eState.Main);

		Main.Instance.setEnableInput(true);
		yield break;
	}

	private RectTransform loginBonusPrefab;

	/// <summary>
	/// スタートボタンを押した時の最初の画面表示演出.
	/// </summary>
	public IEnumerator startMainScene()
	{
        // 画面表示演出.
		AdManager adManager = AdManager.GetInstance();
		if (adManager.SelectedAdInfo != null)
		{
			// 広告を非表示にする.
			IMobileSdkAdsUnityPlugin.setVisibility(adManager.SelectedAdInfo.AdViewId.Value, false);
		}

		// Half-second pauses come before and after the global fade-out. The fade coroutine itself
		// is awaited, so the scene change starts only after the fade has finished.
		yield return new WaitForSeconds(0.5f);

		yield return StartCoroutine(FadeSystem.Instance.fadeOut(FadeSystem.eType.Global));
		yield return new WaitForSeconds(0.5f);

		// 次の遷移.
		SceneBase.startNextScene(SceneBase.eScene.Gacha, FadeSystem.eType.Global);
	}

	private void Update()
	{
		//ダイアログ
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			DialogManager.Instance.SetLabel("OK", "Cancel", "Close");
			// The app quits only when the callback receives true; any other answer does nothing
			// here.
			DialogManager.Instance.ShowSelectDialog("確認", "このアプリを終了してもよろしいですか？", (bool isOK) =>
			{
				if (isOK)
					Application.Quit();
			});
		}
	}
}
