using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MessageObject : MonoBehaviour {
	//=============================================================================
	// 変数宣言
	//=============================================================================

	/// <summary>
	/// テキスト制御オブジェクト
	/// </summary>
	private Text spriteText_ = null;
	
	/// <summary>
	/// メッセージオブジェクト
	/// </summary>
	private MessageSystem.MessageData msgData_ = null;
	
	/// <summary>
	/// 描画文字列
	/// </summary>
	private string drawText_ = string.Empty;
	
	/// <summary>
	/// 最終描画メッセージリスト
	/// </summary>
	private List<string> prevMessageList_ = null;
	
	/// <summary>
	/// 描画制御完了コールバック
	/// </summary>
	private MessageSystem.MessageCB endCB_ = null;
	
	/// <summary>
	/// 入力待ち描画コールバック
	/// </summary>
	private MessageSystem.MessageCB inputWaitCB_ = null;
	
	/// <summary>
	/// 改行コードコールバック
	/// </summary>
	private MessageSystem.MessageCB newLineCB_ = null;
	
	/// <summary>
	/// 改ページコードコールバック
	/// </summary>
	private MessageSystem.MessageCB newPageCB_ = null;
	
	/// <summary>
	/// キャラクター変更コードコールバック
	/// </summary>
	private MessageSystem.MessageCB charaChangeCB_ = null;
	
	/// <summary>
	/// 顔変更コードコールバック
	/// </summary>
	private MessageSystem.MessageCB faceChangeCB_ = null;
	
	/// <summary>
	/// 描画再生フラグ
	/// </summary>
	private bool isPlay_ = false;
	
	/// <summary>
	/// スキップ描画フラグ
	/// </summary>
	private bool isSkip_ = false;

	/// <summary>
	/// ポーズフラグ
	/// </summary>
	private bool isPause_ = false;

	//=============================================================================
	// パブリック関数
	//=============================================================================

	/// <summary>
	/// メッセージ制御オブジェクトの初期化
	/// </summary>
	void Awake() {
		this.spriteText_ = this.GetComponent< Text >();
		this.prevMessageList_ = new List< string >();
		this.endCB_ = null;
		this.inputWaitCB_ = null;
		this.msgData_ = null;
		this.isSkip_ = false;
		this.isPlay_ = false;
		this.isPause_ = false;
	}

	/// <summary>
	/// メッセージデータの設定
	/// </summary>
	/// <param name="data">メッセージデータ</param>
	public void setMessageData( MessageSystem.MessageData data ) {
		// A message cannot be swapped while the coroutine is playing; the call is silently
		// ignored.
		if( this.isPlay_ == true ) { return; }
		this.msgData_ = data;
	}

	/// <summary>
	/// メッセージデータの設定
	/// </summary>
	/// <param name="msgID">メッセージID</param>
	public void setMessageData( int msgID ) {
		MessageSystem.MessageData data = MessageSystem.Instance.getMessage( msgID );
		this.setMessageData( data );
	}

	/// <summary>
	/// 表示データの設定
	/// </summary>
	/// <param name="msg">表示文字</param>
	public void setMessageData( string msg ) {
		MessageSystem.MessageData data = new MessageSystem.MessageData();
		// A plain string carries no control codes, so every index is an ordinary character and the
		// count equals the length.
		data.allCharaNum = msg.Length;
		data.drawMsgData = msg;
		this.setMessageData( data );
	}

	/// <summary>
	/// リセット
	/// </summary>
	public void reset() {
		this.drawText_ = string.Empty;
		this.prevMessageList_.Clear();
		this.updateDrawString();
	}

	/// <summary>
	/// メッセージ再生
	/// </summary>
	/// <param name="mode">描画モード</param>
	public void play( MessageSystem.eDrawMode mode ) {
		if( this.isPlay_ == true ) {
			// The coroutine is started and stopped by name, so the string must match the method
			// name playInner exactly.
			StopCoroutine( "playInner" );
		}

		// メッセージ表示コルーチンスタート
		this.StartCoroutine( "playInner", mode );
	}

	/// <summary>
	/// 再生中かどうかを取得
	/// </summary>
	/// <returns>true = 再生中 , false = 再生していない</returns>
	public bool isPlay() {
		return this.isPlay_;
	}

	/// <summary>
	/// 再生を停止する
	/// </summary>
	public void stop() {
		if( this.isPlay_ == true ) {
			this.StopCoroutine( "playInner" );
			this.isPlay_ = false;
		}
	}

	/// <summary>
	/// スキップ描画設定
	/// </summary>
	/// <param name="isSkip">スキップフラグ</param>
	public void setSkipFlag( bool isSkip ) {
		this.isSkip_ = isSkip;
	}

	/// <summary>
	/// ポーズ描画設定
	/// </summary>
	/// <param name="isPause">ポーズフラグ</param>
	public void setPauseFlag( bool isPause ) {
		this.isPause_ = isPause;
	}

	/// <summary>
	/// 描画中文字列を取得
	/// </summary>
	/// <returns>描画中文字列</returns>
	public string getDrawString() {
		return this.drawText_;
	}

	/// <summary>
	/// ポーズ再生中か取得
	/// </summary>
	/// <returns>true = ポーズ中 , false = ポーズ中じゃない</returns>
	public bool getPause() {
		return this.isPause_;
	}

	/// <summary>
	/// 描画文字列を更新
	/// </summary>
	public void updateDrawString() {
		if( this.spriteText_ == null ) {
			return;
		}
		this.spriteText_.text = this.drawText_;
	}

	/// <summary>
	/// 再生終了時のコールバック
	/// </summary>
	/// <param name="endCB">コールバック</param>
	public void setEndCB( MessageSystem.MessageCB endCB ) {
		this.endCB_ = endCB;
	}

	/// <summary>
	/// 入力待ちでコールバック
	/// </summary>
	/// <param name="inputWaitCB">コールバック</param>
	public void setInputWaitCB( MessageSystem.MessageCB inputWaitCB ) {
		this.inputWaitCB_ = inputWaitCB;
	}

	/// <summary>
	/// 改行で通知するコールバック
	/// </summary>
	/// <param name="newLineCB">改行コールバック</param>
	public void setNewLineCB( MessageSystem.MessageCB newLineCB ) {
		this.newLineCB_ = newLineCB;
	}

	/// <summary>
	/// 改ページで通知するコールバック
	/// </summary>
	/// <param name="newPageCB">改ページコールバック</param>
	public void setNewPageCB( MessageSystem.MessageCB newPageCB ) {
		this.newPageCB_ = newPageCB;
	}

	/// <summary>
	/// キャラクター変更通知コールバック
	/// </summary>
	/// <param name="CharaChangeCB">キャラクター変更コールバック</param>
	public void setCharaChangeCB( MessageSystem.MessageCB CharaChangeCB ) {
		this.charaChangeCB_ = CharaChangeCB;
	}

	/// <summary>
	/// 顔変更通知コールバック
	/// </summary>
	/// <param name="faceChangeCB">顔変更コールバック</param>
	public void setFaceChangeCB( MessageSystem.MessageCB faceChangeCB ) {
		this.faceChangeCB_ = faceChangeCB;
	}

	/// <summary>
	/// メッセージのフォントサイズを設定
	/// </summary>
	/// <param name="size">サイズ</param>
	public void setFontSize( float size ) {
	}

	/// <summary>
	/// メッセージの改行スペース設定
	/// </summary>
	/// <param name="space">スペース</param>
	public void setNewLineSpace( float space ) {
		this.spriteText_.lineSpacing = space;
	}

	/// <summary>
	/// メッセージの表示非表示
	/// </summary>
	/// <param name="isShow">true = 表示 , false = 非表示</param>
	public void setShow( bool isShow ) {
		if( this.spriteText_ != null ) {
			Libs.SetActive( this.spriteText_.gameObject , isShow );
		}
	}

	/// <summary>
	/// 直前表示メッセージにロールバック
	/// </summary>
	public void rollbackMessage() {
		int listNum = this.prevMessageList_.Count;
		string prevMessage = string.Empty;

		// 直前メッセージ取得
		if( listNum > 0 ) {
			prevMessage = this.prevMessageList_[ ( listNum - 1 ) ];
			// Remove deletes the first equal string, not necessarily the last entry, when two
			// stored pages have identical text.
			this.prevMessageList_.Remove( prevMessage );
		}
		// With an empty history the drawn text becomes empty, so a clear code on the first page
		// blanks the display.
		this.drawText_ = prevMessage;
	}

	//=============================================================================
	// プライベート関数
	//=============================================================================
	
	/// <summary>
	/// メッセージ再生
	/// </summary>
	/// <param name="mode">描画モード</param>
	IEnumerator playInner( MessageSystem.eDrawMode mode ) {
		// Set before the null check so a second play during the same frame still stops this run
		// first.
		this.isPlay_ = true;

		// メッセージデータが無い
		if( this.msgData_ == null ) {
			this.isPlay_ = false;
		
			yield break;
		}

		int nowDrawIndex = 0;
		// The speed factor is read once per play, so changing it mid-message only affects the next
		// message.
		float nowSpeedFacter = MessageSystem.Instance.AllMsgSpeedFacter;
		float advSpeed = ( nowSpeedFacter * MessageSystem.Instance.AdvDrawSpeed );

		// エフェクタを掛けていない状態で描画動作をする
		for( int i = 0 ; i < this.msgData_.allCharaNum ; ++i ) {
			// Pausing holds the loop before each index, including before control codes are
			// handled.
			while( this.isPause_ ) { yield return null; }

			MessageSystem.CtrlCodeObj ctrlCode = new MessageSystem.CtrlCodeObj();

			// 制御コードか調べる
			if( this.msgData_.ctrlCodeObjs.TryGetValue( i , out ctrlCode ) ) {
				int optSkipCharNum = 0;
				switch( ctrlCode.type ) {
				case MessageSystem.eCtrlCode.Clear:	// クリア
					this.rollbackMessage();
					break;

				case MessageSystem.eCtrlCode.Wait:	// 再生停止
					if( this.isSkip_ == false ) {
						// Wait values are seconds scaled by the global speed factor; with a factor
						// of 2, a value of 1.5 waits 3 seconds.
						yield return new WaitForSeconds( ctrlCode.value * nowSpeedFacter );
					}
					break;

				case MessageSystem.eCtrlCode.InputWait:	// 入力待ち
					if( this.inputWaitCB_ != null ) {
						// The callback is expected to set the pause flag if it wants to block;
						// otherwise playback continues at once.
						this.inputWaitCB_( this );
						while( this.isPause_ ) { yield return null; }
					}
					break;

				case MessageSystem.eCtrlCode.NewLine:	// 改行
					this.drawText_ += "\n";
					if( this.newLineCB_ != null ) {
						this.newLineCB_( this );
					}
					break;

				case MessageSystem.eCtrlCode.NewPage:	// 改ページ
					this.drawText_ = string.Empty;
					if( this.newPageCB_ != null ) {
						this.newPageCB_( this );
					}
					break;

				case MessageSystem.eCtrlCode.CharaChange:	// キャラクター変更
					if( this.charaChangeCB_ != null ) {
						this.charaChangeCB_( this );
						while( this.isPause_ ) { yield return null; }
					}
					break;

				case MessageSystem.eCtrlCode.FaceChange:	// 顔変更
					if( this.faceChangeCB_ != null ) {
						this.faceChangeCB_( this );
						while( this.isPause_ ) { yield return null; }
					}
					break;

				default:
					break;
				}

				// The loop's own increment adds one more, so skipCharaNum minus one lands i on the
				// first index after the code; a code spanning 4 source characters advances i by 3
				// here and 1 in the loop.
				i += ctrlCode.skipCharaNum + optSkipCharNum - 1;
			}
			else {
				// 飛ばし文字かチェック
				if( ( nowDrawIndex < this.msgData_.drawMsgData.Length )
				&&	( this.msgData_.drawMsgData[ nowDrawIndex ] == '[' ) ) {
					// A bracketed span such as a colour tag is copied in one step without a
					// per-character delay, and each copied character also advances i so the source
					// count stays in step. A bracket never closed copies the rest of the text.
					while( nowDrawIndex < this.msgData_.drawMsgData.Length ) {
						i++;
						if( this.msgData_.drawMsgData[ nowDrawIndex ] == ']' ) {
							if( nowDrawIndex < this.msgData_.drawMsgData.Length ) {
								this.drawText_ += this.msgData_.drawMsgData[ nowDrawIndex++ ];
							}
							break;
						}
						else {
							if( nowDrawIndex < this.msgData_.drawMsgData.Length ) {
								this.drawText_ += this.msgData_.drawMsgData[ nowDrawIndex++ ];
							}
						}
					}
				}

				// 文字分送りする
				if( nowDrawIndex < this.msgData_.drawMsgData.Length ) {
					this.drawText_ += this.msgData_.drawMsgData[ nowDrawIndex++ ];
				}
				this.updateDrawString();

				// ADVスモールコードを検索しディレイを作る
				if( ( mode == MessageSystem.eDrawMode.ADV )
				&&	( this.isSkip_ == false ) ) {
					// Only ADV mode delays per character; All mode fills the whole text within a
					// single frame.
					yield return new WaitForSeconds( advSpeed );
				}
			}
		}

		// 描画終了
		this.prevMessageList_.Add( this.drawText_ );
		this.isPlay_ = false;

		if( this.endCB_ != null ) {
			this.endCB_( this );
		}
	}
}
