/*
 * Base for dialogs driven by the dialog manager. Subclasses may override the setup, open and close
 * coroutines. By default, open and close play an Animator state and wait for its length plus 0.1
 * seconds. The default close finishes by telling the manager to unregister and destroy the dialog.
 */
using UnityEngine;
using System.Collections;
using System;

/// <summary>
/// ダイアログの制御クラスのベース.
/// ダイアログはダイアログマネージャより制御されます.
/// 初期化ではsetupを.
/// 開くアニメーションではopenを上書きして下さい.
/// 閉じるアニメーションではcloseを上書きして下さい.
/// 閉じた後のダイアログの破棄については自動で行います.
/// ダイアログの開け閉めはDialogMenuManager.openDialog/closeDialogを使用して下さい.
/// また、ダイアログはコルーチンで実行されるので、
/// Awake/OnEnable/Update等に表示系を実装する場合はそれらをMonoBehaviourBaseのものを利用して下さい.
/// </summary>
public class Menu_DialogBase : MenuBase {
	/// <summary>
	/// The manager assigns this when it opens the dialog; it carries the dialog's result back to
	/// the caller.
	/// </summary>
	public Action<object> OnResult;

	protected string OPEN_ANIM_NAME = "open";
	protected string CLOSE_ANIM_NAME = "close";

	public Transform DialogRoot{ get; private set; }

	protected override void Awake() {
		base.Awake();

		Transform t = transform;
		DialogRoot = t.FindChild( "dialog_root" );
	}

    /// <summary>
    /// パネルの初期設定.
    /// </summary>
    /// <param name="setup_params">setup.</param>
	public virtual IEnumerator setup( object[] setup_params ) {
		yield break;
	}
    /// <summary>
    /// オープンアニメーションの実行.
    /// </summary>
    public virtual IEnumerator open() {
		//デフォルト実装。
		Animator anim = GetComponent<Animator>();
		if( anim != null ) {
			anim.Play( OPEN_ANIM_NAME );
			// One frame is yielded so that the Animator has entered the new state before its
			// length is read.
			yield return null;

			// アニメ再生終了待ち.
			AnimatorStateInfo state = anim.GetCurrentAnimatorStateInfo( 0 );
			yield return new WaitForSeconds( 0.1f + state.length );
		}
		yield break;
	}
    /// <summary>
    /// クローズアニメーションの実行.
    /// </summary>
    public virtual IEnumerator close() {
		//デフォルト実装。
		Animator anim = GetComponent<Animator>();
		if( anim != null ) {
			anim.Play( CLOSE_ANIM_NAME );
			yield return null;

			// アニメ再生終了待ち.
			AnimatorStateInfo state = anim.GetCurrentAnimatorStateInfo( 0 );
			yield return new WaitForSeconds( 0.1f + state.length );
		}

		DialogMenuManager.Instance.onClose( this );
		yield break;
	}
}
