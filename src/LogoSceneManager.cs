using System.Collections;
using UnityEngine.UI;

/// <summary>
/// ロゴシーンのシーンマネージャ.
/// </summary>
public class LogoSceneManager : SceneManagerBase<LogoSceneManager>
{
	// パネルの種類
	public enum ePanel
	{
		Logo,	// ロゴ
		
		MAX
	}

	// シーンマネージャ定義ステート定義
	public enum eState
	{
		Main,	// メイン
		
		MAX
	}
	
	/// <summary>
	/// 初期化処理.
	/// </summary>
	protected override void initInstance()
	{
		// Panel and state slots are sized from the MAX members, so new entries must sit above MAX.
		setupBase((int)ePanel.MAX, (int)eState.MAX);
		
		// シーンステートを設定
		setStateType((int)eState.Main, typeof(LogoSceneState_Main));
		
		// プレハブ設定
		setPanel((int)ePanel.Logo, UnityEngine.Resources.Load(ResourcesPath.Prefabs.Menu.Splash.Logo) as UnityEngine.GameObject);
	}
	
	/// <summary>
	/// 終了.
	/// </summary>
	public override void end()
	{
		base.end();
	}
	
	/// <summary>
	/// パネルプレハブにコンポーネントを追加する.
	/// </summary>
	/// <returns>The panel component.</returns>
	/// <param name="panel">Panel.</param>
	/// <param name="isActive">パネルのアクティブ状態</param>
	/// <param name="panelObj">Panel object.</param>
	protected override MenuBase attachPanelComponent(int panel, bool isActive, UnityEngine.GameObject panelObj)
	{
		// Stays null for any panel index without a case.
		MenuBase menu = null;

		// パネルの種類毎に追加
		switch((ePanel)panel)
		{
		// ロゴ
		case ePanel.Logo:	// ロゴ
			menu = Libs.attachComponent<Menu_Logo>(panelObj);
			break;
		}
		
		return menu;
	}

	
	public IEnumerator setup()
	{
		Main.Instance.setEnableInput(false);
		
		// The wait is a single frame, which some devices need before the state change works.
		yield return null; // 待たないとデバイスによりうまく行かない場合がある
		
		// ステートチェンジ
		changeState((int)eState.Main);
		
		Main.Instance.setEnableInput(true);
	}
}
