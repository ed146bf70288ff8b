/*
 * Turns raw message strings into MessageSystem.MessageData and caches the result per message ID.
 * loadMessage fetches the text through Message. decode then splits it: plain characters go to
 * drawMsgData, and control codes go to ctrlCodeObjs keyed by their position in the raw string.
 * getMessage loads on a cache miss. MessageSystem.getMessage then runs updateUserCode on a copy,
 * which swaps user and colour codes for text and shifts the remaining code positions. convCtrlCode
 * and decodeCtrlValue advance the same index that decode walks, so each code is consumed exactly
 * once.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// メッセージストア
/// メッセージを管理する
/// </summary>
public class MessageStore {
	public MessageStore() {
		this.cacheMessage_ = new Dictionary<int, MessageSystem.MessageData>();
	}
		
	~MessageStore() {
		this.cacheMessage_ = null;
	}

	/// <summary>
	/// メッセージの読み込み
	/// </summary>
	/// <param name="msgID">メッセージＩＤ</param>
	/// <param name="messageType">メッセージの言語</param>
	public bool loadMessage( int msgID , Message.eMessageResource messageType = Message.eMessageResource.MAX ) {
		MessageSystem.MessageData data = null;
		// メモリ上に乗っていない
		if( this.cacheMessage_.TryGetValue( msgID , out data ) == false ) {
			// MAX is the default and selects the local overload of Message.getMessage; any other
			// value is passed on as an int.
			string encode_message = null;
			// サーバー側で管理しているメッセージでない
			if( messageType == Message.eMessageResource.MAX ) {
				// ローカルへ
				encode_message = Message.getMessage( msgID );
			}
			else {
				// サーバーへ
				encode_message = Message.getMessage( msgID , (int)messageType );
			}

			// メッセージを取得できたら
			if( encode_message != null ) {
				// 取得データ不正
				if( encode_message == Message.INVALID_MSG ) {
					return false;
				}

				MessageSystem.MessageData out_data = new MessageSystem.MessageData();
			
				// メッセージを分解する
				if( this.decode( ref out_data , ref encode_message ) == false ) {
					return false;
				}
				// allCharaNum is the raw length including control codes, not drawMsgData's length,
				// because playback steps over raw positions and jumps by skipCharaNum at each
				// code: "ab[N]c" gives drawMsgData "abc" and allCharaNum 6.
				out_data.allCharaNum = encode_message.Length;
				out_data.saveOrgData();
				this.cacheMessage_.Add( msgID , out_data );
			}
			else {
				return false;
			}
		}

		return true;
	}

	/// <summary>
	/// メッセージの破棄
	/// </summary>
	/// <param name="msgID">メッセージＩＤ</param>
	public bool unloadMessage( int msgID ) {
		MessageSystem.MessageData data = null;
		// メモリがインスタンス化されている
		if( this.cacheMessage_.TryGetValue( msgID , out data ) == true ) {
			this.cacheMessage_.Remove( msgID );
			return true;
		}
		return false;
	}

	/// <summary>
	/// メッセージの全破棄
	/// </summary>
	public void unloadMessageAll() {
		this.cacheMessage_.Clear();
	}

	/// <summary>
	/// メッセージを取得
	/// </summary>
	/// <param name="msgID">メッセージＩＤ</param>
	/// <param name="message">メッセージ</param>
	public bool getMessage( int msgID , out MessageSystem.MessageData message ) {
		// キャッシュされていないメッセージの場合
		if( this.cacheMessage_.TryGetValue( msgID , out message ) == false ) {
			// 読み込む
			if( this.loadMessage( msgID , Message.eMessageResource.MAX ) ) {
				// Reads back the entry that loadMessage just added to the cache.
				return this.cacheMessage_.TryGetValue( msgID , out message );
			}
		}
		return true;
	}

	/// <summary>
	/// ユーザー拡張コードの変換
	/// </summary>
	/// <param name="updateData">ユーザー拡張コードを検索するメッセージデータ</param>
	public static void updateUserCode( ref MessageSystem.MessageData updateData ) {
		if( updateData == null ) { return; }
		if( updateData.ctrlCodeObjs.Count <= 0 ) { return; }

		// 拡張コードを置きかえる前の状態に戻す
		if( updateData.orgData != null ) {
			// When orgData is set, the data is reset from it before codes are replaced.
			updateData.copy( updateData.orgData );
		}

		// charCount is the insertion point in drawMsgData, counting plain characters and inserted
		// text. arrayCheckCnt is the running change in raw length caused by earlier replacements.
		int charCount = 0;
		int arrayCheckCnt = 0;
		Dictionary< int , MessageSystem.CtrlCodeObj > movedCodeList = new Dictionary< int , MessageSystem.CtrlCodeObj >();
		for( int i = 0 ; i < updateData.allCharaNum ; ++i ) {
			MessageSystem.CtrlCodeObj ctrlCode = new MessageSystem.CtrlCodeObj();
			if( updateData.ctrlCodeObjs.TryGetValue( i , out ctrlCode ) ) {
				string code = string.Empty;
				switch( ctrlCode.type ) {
				// ユーザー拡張コード
				case MessageSystem.eCtrlCode.UserCode:
					int id = 0;
					int.TryParse( ctrlCode.userCodeValue , out id );
					// An unparsable ID is looked up as 0, and an unregistered ID gives an empty
					// string.
					code = UserCtrlCodeStore.Instance.getUserCtrlCode( id );
					break;

				// 色変更コード
				case MessageSystem.eCtrlCode.ColorChange:
					int value = (int)ctrlCode.value;
					code = MessageStore.createColorTag( value );
					break;

				default:
					break;
				}

				// 置換文字が無い場合は制御コードを消す
				if( code == string.Empty ) {
					updateData.ctrlCodeObjs.Remove( i );
					int checkIndex = ( i + arrayCheckCnt );
					MessageSystem.CtrlCodeObj checkCode = new MessageSystem.CtrlCodeObj();
					if( movedCodeList.TryGetValue( checkIndex , out checkCode ) ) {
						// 重複しているので無視する
					}
					else {
						movedCodeList.Add( checkIndex , ctrlCode );
					}
				}
				else {
					// 制御コードを置き換え
					updateData.drawMsgData = updateData.drawMsgData.Insert( charCount , code );
					int skipCharCnt = ( code.Length - ctrlCode.skipCharaNum );
					charCount += code.Length;
					arrayCheckCnt += skipCharCnt;
					updateData.ctrlCodeObjs.Remove( i );
				}
				// Together with the loop's ++i this moves i past every raw character of the code.
				i += ( ctrlCode.skipCharaNum - 1 );
			}
			else {
				charCount++;
			}
		}

		// 拡張コード削除でずれたコードのインデックスを更新する
		foreach( KeyValuePair< int , MessageSystem.CtrlCodeObj > kvp in movedCodeList ) {
			updateData.ctrlCodeObjs.Add( kvp.Key , kvp.Value );
		}

		// Keeps allCharaNum equal to the raw length as if replaced codes had been written as their
		// text.
		updateData.allCharaNum += arrayCheckCnt;
	}

	/// <summary>
	/// 色ﾀｸﾞ生成
	/// </summary>
	/// <param name="color_code">色コード</param>
	/// <returns>タグ文字列</returns>
	public static string createColorTag( int color_code ) {
		string result_color = "[ffffff]";	// 白

		// Codes outside 0 to 7 keep the default, which is the same tag as 0.
		switch( color_code ) {
		case 0: result_color = "[ffffff]"; break; // 白
		case 1: result_color = "[dc143c]"; break; // 赤
		case 2: result_color = "[00ff00]"; break; // 緑
		case 3: result_color = "[ffff00]"; break; // 黄色
		case 4: result_color = "[000000]"; break; // 黒
		case 5: result_color = "[0000ff]"; break; // 青
		case 6: result_color = "[7f7f7f]"; break; // 灰色
		case 7: result_color = "[800080]"; break; // 紫
		default:                                   break;
		}

		return result_color;
	}

	/// <summary>
	/// メッセージのデコード
	/// </summary>
	/// <param name="out_data">変換後のメッセージ</param>
	/// <param name="decode_message">変換するメッセージ</param>
	public bool messageDecode( ref MessageSystem.MessageData out_data , ref string decode_message ) {
		if( this.decode( ref out_data , ref decode_message ) == false ) {
			return false;
		}
		// Same steps as loadMessage after fetching, for text the caller supplies, without caching.
		out_data.allCharaNum = decode_message.Length;
		out_data.saveOrgData();

		return true;
	}

	//=============================================================================
	// プライベート関数
	//=============================================================================

	/// <summary>
	/// メッセージをデコード
	/// </summary>
	/// <param name="outData">変換後</param>
	/// <param name="orgMsg">元のメッセージ</param>
	private bool decode( ref MessageSystem.MessageData outData , ref string orgMsg ) {
		int index = 0;
		int charCount = 0;
		int msgLength = orgMsg.Length;
		while( index < msgLength ) {
			// A '[' starts a control code; the letter or letters after it choose the type.
			if( orgMsg[ index ] == '[' ) {
				int orgIndex = index;
				// 制御コードがあった
				++index;

				// 制御コード内容取得
				// A bracket at the end of the text reads as no code.
				MessageSystem.eCtrlCode type = this.convCtrlCode( ( index < msgLength ) ? orgMsg[ index + 0 ] : ' ' , ( index + 1 < msgLength ) ? orgMsg[ index + 1 ] : ' ' , ref index );

				// For an unrecognised letter, index already sits past the '[', so only the '[' is
				// dropped and the following characters are read as plain text on the next passes.
				if( type != MessageSystem.eCtrlCode.Invalid ) {
					// Steps past the code letter; for two-letter codes convCtrlCode has already
					// stepped over the first one.
					++index;

					MessageSystem.CtrlCodeObj ctrlCodeInfo = new MessageSystem.CtrlCodeObj();
					ctrlCodeInfo.type = type;

					string value = this.decodeCtrlValue( ref orgMsg , ref index );
					if( type == MessageSystem.eCtrlCode.UserCode ) {
						ctrlCodeInfo.userCodeValue = value;
					}
					else {
						// An empty value arrives as "0", while non-numeric text makes float.Parse
						// throw.
						ctrlCodeInfo.value = float.Parse( value );
					}
					// Counts from the '[' to just past the ']': "[W30]" spans 5 characters.
					ctrlCodeInfo.skipCharaNum = ( index - orgIndex );

					outData.ctrlCodeObjs.Add( orgIndex , ctrlCodeInfo );
					++charCount;
				}
			}
			// 通常文字
			else {
				outData.drawMsgData += orgMsg[ index ];
				++index;
				++charCount;
			}
		}

		return true;
	}

	/// <summary>
	/// 制御コード文字列から制御コードタイプへ変換
	/// </summary>
	/// <param name="code">１文字目</param>
	/// <param name="code2">２文字目</param>
	/// <param name="decodeIndex">検索対象</param>
	private MessageSystem.eCtrlCode convCtrlCode( char code , char code2 , ref int decodeIndex ) {
		if( code == 'N' ) {
			return MessageSystem.eCtrlCode.NewLine;
		}
		else if( code == '%' ) {
			return MessageSystem.eCtrlCode.UserCode;
		}
		else if( code == 'B' ) {
			return MessageSystem.eCtrlCode.Clear;
		}
		else if( code == 'P' ) {
			return MessageSystem.eCtrlCode.NewPage;
		}
		else if( code == 'W' ) {
			return MessageSystem.eCtrlCode.Wait;
		}
		else if( code == 'I' ) {
			return MessageSystem.eCtrlCode.InputWait;
		}
		else if( code == 'D' ) {
			return MessageSystem.eCtrlCode.DrawMode;
		}
		else if( code == 'C' ) {
			// 'C' followed by 'A' is the two-letter chara code; any other next character makes it
			// a colour code whose number follows directly, as in "[C3]".
			if( code2 == 'A' ) {
				// テキスト２文字なので１文字分飛ばす
				decodeIndex++;
				return MessageSystem.eCtrlCode.CharaChange;
			}
			else {
				return MessageSystem.eCtrlCode.ColorChange;
			}
		}
		else if( ( code == 'F' )
		&&		 ( code2 == 'A' ) ) {
			// テキスト２文字なので１文字分飛ばす
			decodeIndex++;
			return MessageSystem.eCtrlCode.FaceChange;
		}

		return MessageSystem.eCtrlCode.Invalid;
	}

	/// <summary>
	/// 制御コードの値を取得
	/// </summary>
	/// <param name="orgMsg">元のメッセージ</param>
	/// <param name="decodeIndex">検索対象</param>
	private string decodeCtrlValue( ref string orgMsg , ref int decodeIndex ) {
		// A code with nothing before its ']' gets the value "0".
		string value = "0";
		
		int decodeLength = orgMsg.Length;
		int valueTopIndex = decodeIndex;
		while( ( decodeIndex < decodeLength )
		&&	   ( orgMsg[ decodeIndex ].ToString() != "]" ) ) {
			decodeIndex++;
		}

		int valueLength = ( decodeIndex - valueTopIndex );
		if( valueLength > 0 ) {
			value = orgMsg.Substring( valueTopIndex , valueLength );
		}
		// Steps past the ']', or one past the end when no ']' was found.
		decodeIndex++;

		return value;
	}

	/// <summary>
	/// ﾒｯｾｰｼﾞストア
	/// </summary>
	private Dictionary< int , MessageSystem.MessageData > cacheMessage_ = null;
}
