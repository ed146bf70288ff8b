// Using宣言
using UnityEngine;
using Jalrinex;


//------------------------------------------------------------------------------
/**
	クラス定義

	@note	Cbcの機能を使って独自に機能を実装したアプリケーション

 */
//------------------------------------------------------------------------------
public class JalrinexApplication_Game : JalrinexApplication
{
	// ノベル管理
	JalrinexNovelManager_Game novel_mng_;

	// 初期化
	public override void initialize()
	{
		// Base setup runs first; this method does not create the inherited system_ used below.
		base.initialize();

		// コマンドの登録
		system_.registerCommandsHolder( new JalrinexCommandsHolderNovel() );
		system_.registerCommandsHolder( new JalrinexCommandsHolder2D() );
		system_.registerCommandsHolder( new JalrinexCommandsHolderSound() );
		// The game holder is registered after the library holders. CommandsHolderGame, defined
		// below, adds the game's own "input" script command.
		system_.registerCommandsHolder( new CommandsHolderGame() );

		// ノベル管理の生成
		novel_mng_ = new JalrinexNovelManager_Game();
		// The novel manager is built only after every command holder is registered; update() then
		// advances it each frame and release() destroys it.
		novel_mng_.initialize();
	}

	// 終了
	public override void release()
	{
		// The null check lets release() run even if initialize() never created the manager. A
		// second call skips destroy() because the field is cleared just below.
		if( novel_mng_ != null )
		{
			novel_mng_.destroy();
			novel_mng_ = null;
		}
		base.release();
	}

	// 更新
	public override void update()
	{
		// ポーズ中ならアップデートしない
		if( isPause() ) return;

		// 親の更新処理
		base.update();

		// ノベルの更新
		if( novel_mng_ != null )
		{
			// Runs after base.update() with the inherited last_delta_. When isPause() is true the
			// early return skips both, so the novel does not advance while paused.
			novel_mng_.update( last_delta_ );
		}

	}
}

/// <summary>
/// Supplies one script command, "input", and registers its table with the JalrinexSystem singleton
/// when registerCommands() is called.
/// </summary>
public class CommandsHolderGame : JalrinexCommandsHolderBase
{
	JalrinexDataCommandInfo[] command_infos = new JalrinexDataCommandInfo[]
	{
		new JalrinexDataCommandInfo( "input", cmd_input )
	};

	// コマンドの登録
	public override void registerCommands()
	{
		// コマンドシステムにコマンドを登録
		JalrinexSystem.Instance().registerCommand( command_infos, command_infos.Length );
	}

	/// <summary>
	/// getInt is called with arg1 and 1 as its second argument. A result of 0 disables input
	/// through Main.Instance, and any other value, such as 1 or 2, enables it.
	/// </summary>
	static void cmd_input( JalrinexRoutine caller, JalrinexCommand command )
	{
		Main.Instance.setEnableInput( getInt( command.arg1, 1 ) == 0 ? false : true );
	}
}




/// <summary>
/// 広告管理
/// 
/// 大きくて邪魔にならない広告（ビックバナー）
/// </summary>
public class AdBigBanner : MonoBehaviour {

	// 管理しているデータ
	AdInfo adInfo;

	/// <summary>
	/// Fetched in the field initializer, so the AdManager singleton is obtained when the component
	/// object is constructed, before Start() runs.
	/// </summary>
	AdManager manager = AdManager.GetInstance();

	/// <summary>
	/// Finds the "BigBannerScene" entry and makes it the manager's SelectedAdInfo. With no AdViewId
	/// yet, it registers the spot, starts loading, shows a bottom-centered banner and stores the
	/// returned view id on that entry; otherwise it only makes the stored view visible again.
	/// </summary>
	void Start()
	{
		// 自分が持っている広告データを探索
		adInfo =  manager.SPAds.Find((AdInfo ad) => { return ad.SceneName == "BigBannerScene"; });

		// 管理に通知
		manager.SelectedAdInfo = adInfo;

		// 初回起動直後は新しい広告を表示させて、すでに広告が出てたら
		// それを表示し直す
		if(manager.SelectedAdInfo.AdViewId == null)
		{
			// テストモードを有効化する場合は下記のメソッドを呼び出してください。
			if(Configs.IsDebug) {
				// テストモードを設定します。
				// 引数には true（テストモードを使用） か false(テストモードを不使用）を入れます。
				IMobileSdkAdsUnityPlugin.setTestMode(true);
			}

			// プレファクトリー広告を表示する場合
			// 管理するspotを追加します。
			IMobileSdkAdsUnityPlugin.registerInline (
				adInfo.PID, 
				adInfo.MID, 
				adInfo.SID
				);

			// 2.広告の取得
			// 引数のspotIdの広告を取得し、成功した場合、 imobileSdkAdsSpotDidReadyが通知されます。
			IMobileSdkAdsUnityPlugin.start(adInfo.SID);

			// 3.広告の表示
			// 引数のspotIdの広告を表示します。
			manager.SelectedAdInfo.AdViewId = IMobileSdkAdsUnityPlugin.show (
				adInfo.SID, 
				IMobileSdkAdsUnityPlugin.AdType.BIG_BANNER, 		// これはバナー
				IMobileSdkAdsUnityPlugin.AdAlignPosition.CENTER,	// 横はど真ん中表示
				IMobileSdkAdsUnityPlugin.AdValignPosition.BOTTOM,	// 縦は下側表示
				true												// PreFactoryを使用する場合はtrue
				);
		}
		else
		{
			// 引数のspotIdの広告を表示します
			IMobileSdkAdsUnityPlugin.setVisibility (
				adInfo.AdViewId.Value,
				true);
		}
	}

	// SDKからの通知（未使用）
	private void imobileSdkAdsSpotDidReady(string value){}
	private void imobileSdkAdsSpotDidShow(string value){}
	private void imobileSdkAdsSpotDidClick(string value){}
	private void imobileSdkAdsSpotDidClose(string value){}
	private void imobileSdkAdsSpotDidFail(string spotIdAndFailReason){}
}



/// <summary>
/// 広告管理
/// 
/// 大きくて邪魔にならない広告（ビックバナー）
/// これの上側表示版
/// </summary>
public class AdBigBannerTop : MonoBehaviour {

	// 管理しているデータ
	AdInfo adInfo;

	/// <summary>
	/// Same flow as AdBigBanner's Start(), but it selects the "BigBannerTopScene" entry and anchors
	/// the banner to the top edge. The shared AdManager is fetched when the component is
	/// constructed.
	/// </summary>
	AdManager manager = AdManager.GetInstance();

	// 最初の実行処理
	void Start()
	{
		// 自分が持っている広告データを探索
		adInfo =  manager.SPAds.Find((AdInfo ad) => { return ad.SceneName == "BigBannerTopScene"; });

		// 管理に通知
		manager.SelectedAdInfo = adInfo;

		// 初回起動直後は新しい広告を表示させて、すでに広告が出てたら
		// それを表示し直す
		if(manager.SelectedAdInfo.AdViewId == null)
		{
			// テストモードを有効化する場合は下記のメソッドを呼び出してください。
			if(Configs.IsDebug) {
				// テストモードを設定します。
				// 引数には true（テストモードを使用） か false(テストモードを不使用）を入れます。
				IMobileSdkAdsUnityPlugin.setTestMode(true);
			}

			// プレファクトリー広告を表示する場合
			// 管理するspotを追加します。
			IMobileSdkAdsUnityPlugin.registerInline (
				adInfo.PID, 
				adInfo.MID, 
				adInfo.SID
				);

			// 2.広告の取得
			// 引数のspotIdの広告を取得し、成功した場合、 imobileSdkAdsSpotDidReadyが通知されます。
			IMobileSdkAdsUnityPlugin.start(adInfo.SID);

			// 3.広告の表示
			// 引数のspotIdの広告を表示します。
			manager.SelectedAdInfo.AdViewId = IMobileSdkAdsUnityPlugin.show (
				adInfo.SID, 
				IMobileSdkAdsUnityPlugin.AdType.BIG_BANNER, 		// これはバナー
				IMobileSdkAdsUnityPlugin.AdAlignPosition.CENTER,	// 横はど真ん中表示
				IMobileSdkAdsUnityPlugin.AdValignPosition.TOP,		// 縦は上側表示
				true												// PreFactoryを使用する場合はtrue
				);
		}
		else
		{
			// 引数のspotIdの広告を表示します
			IMobileSdkAdsUnityPlugin.setVisibility (
				adInfo.AdViewId.Value,
				true);
		}
	}


	// SDKからの通知（未使用）
	private void imobileSdkAdsSpotDidReady(string value){}
	private void imobileSdkAdsSpotDidShow(string value){}
	private void imobileSdkAdsSpotDidClick(string value){}
	private void imobileSdkAdsSpotDidClose(string value){}
	private void imobileSdkAdsSpotDidFail(string spotIdAndFailReason){}
}
