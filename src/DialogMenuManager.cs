/*
 * Keeps a stack of open dialogs. To open one, it looks up the info entry for the requested kind,
 * loads and instantiates its prefab, and attaches the listed component type. The new dialog gets a
 * draw priority above the dialogs already open, and then its setup and open coroutines run. The
 * most recently opened dialog is the active one. Closing runs that dialog's close coroutine, which
 * calls back into onClose to unregister and destroy it and to make the next lower dialog active.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

/// <summary>
/// ダイアログシステム.
/// </summary>
public class DialogMenuManager : MonoBehaviour {
	// ダイアログのレイヤオーダープライオリティ.
	private const int DIALOG_PRIORITY_START	= 1000; //初期開始値.
	/// <summary>
	/// Each stacked dialog sits 10 above the previous one: with two dialogs already open, the new
	/// one gets 1000 + 2 × 10 = 1020.
	/// </summary>
	private const int DIALOG_PRIORITY_ONE	= 10; //各Windowに設定していく値.

	/// <summary>
	/// ダイアログの種類.
	/// </summary>
	public enum eDialog {
		MAX
	}

	/// <summary>
	/// ダイアログの実行結果.
	/// </summary>
	public enum eResult {
		Invalid,

		OK,
		NG,
		
		MAX
	}

	/// <summary>
	/// ダイアログ情報.
	/// </summary>
	class Info {
		public Type cls;
		public string path = string.Empty;
	}

	public static DialogMenuManager Instance { get; private set; }

	/// <summary>
	/// 現在アクティブになっているダイアログを取得.
	/// </summary>
	public Menu_DialogBase NowActiveDialog { get; private set; }

	List<Menu_DialogBase> dialogs_;
	Info[] dialog_infos_;

	private void Awake() {
		if (Instance == null) {
			Instance = this;
		}
		dialog_infos_ = new Info[0];
		dialogs_ = new List<Menu_DialogBase>();

		loadDialogInfos();
	}

	/// <summary>
	/// Walks the list backwards because onClose removes entries from it, so a descending index
	/// stays valid.
	/// </summary>
	private void OnDestroy() {
		if( dialogs_ != null ) {
			for( int i = dialogs_.Count - 1; i >= 0; i-- ) {
				onClose( dialogs_[i] );
			}
		}
	}

	/// <summary>
	/// ダイアログを開く.
	/// </summary>
	/// <param name="id">開くダイアログの種類.</param>
	/// <param name="setup_param">ダイアログ初期化パラメータ.</param>
	/// <param name="onResultCB">ダイアログでの実行結果通知.</param>
	public IEnumerator openDialog( eDialog id, object[] setup_param, Action<object> onResultCB ) {
		// ダイアログ情報取得
		Info info = dialog_infos_[(int)id];

		// ロード
		UnityEngine.Object prefab = Resources.Load( info.path );

		// 生成
		GameObject obj = Instantiate( prefab ) as GameObject;

		// コンポーネントをアタッチ
		NowActiveDialog = Libs.attachComponent( info.cls, obj ) as Menu_DialogBase;
		NowActiveDialog.OnResult = onResultCB;

		//ダイアログは常に手前にする.
		NowActiveDialog.Panel.Priority = DIALOG_PRIORITY_START + ( dialogs_.Count * DIALOG_PRIORITY_ONE );

		// ルートにバインド
		SceneBase.bindMenuRoot2D( obj );

		//レイヤープライオリティーを反映.
		NowActiveDialog.Panel.apply();

		// 管理リストに登録
		dialogs_.Add( NowActiveDialog );

		// セットアップ分待機
		yield return StartCoroutine( NowActiveDialog.setup( setup_param ) );

		// 開く
		yield return StartCoroutine( NowActiveDialog.open() );

		yield break;
	}
	/// <summary>
	/// ダイアログを閉じる.
	/// </summary>
	public IEnumerator closeDialog() {
		// With no active dialog, this coroutine finishes at once.
		if( NowActiveDialog != null ) {
			yield return StartCoroutine( NowActiveDialog.close() );
		}
		yield break;
	}

	/// <summary>
	/// ダイアログ終了（ダイアログから呼ばれるだけ）
	/// </summary>
	public void onClose( Menu_DialogBase target ) {
		// 登録削除
		dialogs_.Remove( target );

		// GameObjectを含めて破棄
		Destroy( target.gameObject );
		
		// アクティブダイアログを一つ下に
		if( dialogs_.Count > 0 ) {
			// The last entry in the list becomes active, so closing a dialog from the middle still
			// leaves the most recently opened one active.
			NowActiveDialog = dialogs_[ dialogs_.Count-1 ];
		} else {
			NowActiveDialog = null;
		}
	}

	/// <summary>
	/// 定義されているダイアログの一覧を作る.
	/// </summary>
	private void loadDialogInfos() {
	}
}
