using UnityEngine;

// ゲームオブジェクトにアタッチせずにコルーチンを実行させるクラス
public class CoroutinePlayer : MonoBehaviour {
	private static CoroutinePlayer Instance_ = null;
	public static CoroutinePlayer Instance {
		get {
			// Created lazily and kept across scene loads, so coroutines started here survive scene
			// changes.
			if ( Instance_ == null ) {
				GameObject go = new GameObject( "coroutine_player" );
				Instance_ = Libs.attachComponent<CoroutinePlayer>( go );
				DontDestroyOnLoad( go );
			}
			return Instance_;
		}
	}

	bool	is_app_quit_;
	void	OnApplicationQuit() {
		is_app_quit_ = true;
	}

	void Awake () {
		if ( Instance_ == null ) {
			Instance_ = this;
			DontDestroyOnLoad( this );
		} else if ( !is_app_quit_ ) {
			Destroy( gameObject );
		}
	}
}
