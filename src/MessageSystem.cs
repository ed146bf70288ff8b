using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// メッセージ表示制御システム
/// メッセージウィンドウの表示を制御する
/// </summary>
public class MessageSystem : MonoBehaviour {
	//=============================================================================
	// 内部クラス
	//=============================================================================
	
	/// <summary>
	/// メッセージデータ
	/// フォーマットされたメッセージを保持する
	/// </summary>
	public class MessageData {
		public MessageData() {
			this.drawMsgData = string.Empty;
			this.ctrlCodeObjs = new Dictionary< int , CtrlCodeObj >();
			this.allCharaNum = 0;
			this.orgData = null;
		}

		/// <summary>
		/// 現在のﾒｯｾｰｼﾞデータを未変換データに保存する
		/// </summary>
		public void saveOrgData() {
			// Stores a self reference, not a copy, so the original stays intact only while the
			// cached object is never changed.
			this.orgData = this;
		}

		/// <summary>
		/// 制御コード情報を外部からコピーする
		/// </summary>
		/// <param name="src">コピー元</param>
		public void copy( MessageData src ) {
			this.drawMsgData = src.drawMsgData;
			// The dictionary is copied so edits to the copy's codes leave the source's codes
			// untouched.
			this.ctrlCodeObjs = new Dictionary< int , CtrlCodeObj >( src.ctrlCodeObjs );
			this.allCharaNum = src.allCharaNum;
			this.orgData = src.orgData;
		}

		/// <summary>
		/// 表示ﾒｯｾｰｼﾞ
		/// </summary>
		public string drawMsgData = string.Empty;
		/// <summary>
		/// 制御コード保持変数
		/// </summary>
		public Dictionary< int , CtrlCodeObj > ctrlCodeObjs;

		/// <summary>
		/// 総文字数
		/// </summary>
		public int allCharaNum;

		/// <summary>
		/// 未変換データ
		/// </summary>
		public MessageData orgData;
	}
			
	/// <summary>
	/// 制御コードキーワード
	/// </summary>
	public enum eCtrlCode {
		Invalid = 0,
		NewLine,		// 改行
		NewPage,		// 改ページ
		Clear,			// 消去
		Wait,			// 描画停止
		UserCode,		// ユーザー拡張コード
		DrawMode,		// 描画タイプ
		InputWait,		// 入力待ち
		ColorChange,	// 色変更
		CharaChange,	// キャラクター変更
		FaceChange,		// 顔変更
	}

	/// <summary>
	/// 描画タイプ
	/// </summary>
	public enum eDrawMode {
		ADV = 0,	// ADVモード
		All,		// 一括表示
	}

	/// <summary>
	/// メッセージ制御コード
	/// </summary>
	public struct CtrlCodeObj {
		/// <summary>
		/// 制御コードの種類
		/// </summary>
		public eCtrlCode type;
		/// <summary>
		/// ユーザー代理拡張コード用変数
		/// </summary>
		public string userCodeValue;
		/// <summary>
		/// コード制御変数
		/// </summary>
		public float value;
		/// <summary>
		/// スキップする制御文字制
		/// </summary>
		public int skipCharaNum;
	}
	public delegate void MessageCB( MessageObject endMsgObj );

	//=============================================================================
	// 変数宣言
	//=============================================================================

	/// <summary>
	/// メッセージデータストア
	/// </summary>
	static MessageStore store_ = null;

	/// <summary>
	/// 全体の描画スピード調整値
	/// </summary>
	public float AllMsgSpeedFacter = 1f;

	/// <summary>
	/// ＡＤＶの１文字の描画タイム
	/// </summary>
	public float AdvDrawSpeed = 0.025f;

	/// <summary>
	/// メッセージオブジェクトリスト
	/// </summary>
	List< MessageObject > msgObjList_ = new List< MessageObject >();


	//=============================================================================
	// プロパティ
	//=============================================================================
	
	/// <summary>
	/// インスタンス取得用プロパティ
	/// シングルトンで実装している
	/// </summary>
	static MessageSystem g_Inst = null;
	public static MessageSystem Instance {
		get {
			// シーン上のインスタンスを検索
			if( g_Inst == null ) {
				// Found lazily in the loaded scene and then kept across scene loads; it stays null
				// if no instance exists in the scene.
				g_Inst = FindObjectOfType( typeof( MessageSystem ) ) as MessageSystem;
				// DontDestroyの設定
				DontDestroyOnLoad( g_Inst );
			}
			return g_Inst;
		}
	}

	//=============================================================================
	// パブリック関数
	//=============================================================================

	void Awake() {
		// The store is static, so one store is shared by every MessageSystem instance.
		if( store_ == null ) {
			store_ = new MessageStore();
		}
	}

	void OnDestroy() {
		// Destroying any instance drops the shared store and its cache.
		store_ = null;
	}

	/// <summary>
	/// メッセージの読み込み
	/// </summary>
	/// <param name="msgID">メッセージＩＤ</param>
	/// <param name="messageType">メッセージタイプ</param>
	public void loadMessage( int msgID , Message.eMessageResource messageType ) {
		if( store_ == null ) {
			store_ = new MessageStore();
		}
		store_.loadMessage( msgID , messageType );
	}

	/// <summary>
	/// メッセージの読み込み
	/// </summary>
	/// <param name="msgID">メッセージＩＤ</param>
	public void loadMessage( int msgID ) {
		if( store_ == null ) {
			store_ = new MessageStore();
		}
		store_.loadMessage( msgID , Message.eMessageResource.MAX );
	}

	/// <summary>
	/// メッセージの解放
	/// </summary>
	public void unloadMessageAll() {
		if( store_ != null ) {
			store_.unloadMessageAll();
		}
	}

	/// <summary>
	/// メッセージの取得
	/// </summary>
	/// <param name="msgID">メッセージＩＤ</param>
	/// <returns>メッセージデータ</returns>
	public MessageData getMessage( int msgID ) {
		if( store_ == null ) {
			store_ = new MessageStore();
		}

		// メッセージを取得
		MessageData storeMessage = null;
		// Callers receive a fresh copy so user-code substitution never alters the cached message.
		MessageData result_data =  new MessageData();
		store_.getMessage( msgID , out storeMessage );
		if( storeMessage == null ) {
			return null;
		}
		// An unknown or failed ID returns null before this point.
		result_data.copy( storeMessage );

		// ユーザー拡張コードを反映させる
		MessageStore.updateUserCode( ref result_data );

		return result_data;
	}

	/// <summary>
	/// メッセージの解放
	/// </summary>
	/// <param name="msgID">メッセージＩＤ</param>
	public void unloadMessage( int msgID ) {
		if( store_ != null ) {
			store_.unloadMessage( msgID );
		}
	}

	/// <summary>
	/// メッセージ表示オブジェクトの作成
	/// </summary>
	public MessageObject createMessage() {
		GameObject result_object = new GameObject( "MsgObject" );
		// A new GameObject has no MessageObject, so AddComponent always runs here.
		MessageObject result_msgObj = result_object.GetComponent< MessageObject >();
		if( result_msgObj == null ) {
			// The Text component must be added before this for Awake to find one; otherwise drawn
			// text is never shown.
			result_msgObj = result_object.AddComponent< MessageObject >();
		}

		this.initObject( ref result_msgObj );
		this.msgObjList_.Add( result_msgObj );

		return result_msgObj;
	}

	/// <summary>
	/// メッセージ表示オブジェクトの削除
	/// </summary>
	public void deleteMessage( ref MessageObject deleteObj ) {
		// Only objects created by this system are destroyed.
		if( this.msgObjList_.Remove( deleteObj ) ) {
			// メッセージオブジェクトのゲームオブジェクトを削除する
			Destroy( deleteObj.gameObject );
		}
	}

	/// <summary>
	/// トーク描画スピードの設定
	/// </summary>
	/// <param name="speed">速度倍率</param>
	public void setMessageSpeedFacter( float speed ) {
		this.AllMsgSpeedFacter = speed;
	}

	/// <summary>
	/// メッセージをデコードする
	/// </summary>
	/// <param name="out_data">変換後のメッセージ</param>
	/// <param name="decode_message">変換するメッセージ</param>
	public void messageDecode( ref MessageData out_data , ref string decode_message ) {
		if( store_ == null ) {
			store_ = new MessageStore();
		}
		store_.messageDecode( ref out_data , ref decode_message );
	}

	//=============================================================================
	// プライベート関数
	//=============================================================================
	
	/// <summary>
	/// メッセージ表示オブジェクトを初期化する
	/// </summary>
	void initObject( ref MessageObject initObj ) {
	}
}
