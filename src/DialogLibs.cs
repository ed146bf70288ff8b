using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// ダイアログ関連の処理をまとめたクラス
/// </summary>
public class DialogLibs {
	//ボタンのタイプを指定するIDのメッセージ参照ID.
	private const int OK_MSG_ID = 313;
	/// <summary>
	/// Message ids for the button labels, looked up in the text table.
	/// </summary>
	private const int CANCEL_MSG_ID = 314;

	/// <summary>
	/// 確認画面.
	/// </summary>
    /// <param name="title_id">Title identifier.</param>
    /// <param name="body_id">Body identifier.</param>
    /// <param name="onResult">On result.</param>
	public static IEnumerator openConfirmDialog( int title_id, int body_id, Action<int> onResult ) {
		yield break;
	}

	/// <summary>
	/// 確認画面.
	/// </summary>
    /// <param name="title">Title.</param>
    /// <param name="body">Body.</param>
    /// <param name="onResult">On result.</param>
	public static IEnumerator openConfirmDialog( string title, string body, Action<int> onResult ) {
		yield break;
	}
	
	/// <summary>
	/// ＯＫのみの画面.
	/// </summary>
    /// <param name="title_id">Title identifier.</param>
    /// <param name="body_id">Body identifier.</param>
    /// <param name="onResult">On result.</param>
	public static IEnumerator openOKDialog( int title_id, int body_id, Action<int> onResult ) {
		yield break;
	}
	
	/// <summary>
	/// ＯＫのみの画面.
	/// </summary>
    /// <param name="title">Title.</param>
    /// <param name="body">Body.</param>
    /// <param name="onResult">On result.</param>
	public static IEnumerator openOKDialog( string title, string body, Action<int> onResult ) {
		yield break;
	}
}
