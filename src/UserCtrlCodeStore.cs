/*
 * Keeps a table from integer IDs to replacement strings in one shared instance created on first
 * use of Instance. MessageStore.updateUserCode reads it through getUserCtrlCode when expanding
 * user codes. parceNumberUserCtrlCode has the decoder split a string into delimited and split
 * parts, swaps numeric parts for their registered text, and has the decoder join the parts again.
 * parceAppliUserCtrlCode hands the whole string to the decoder. The decoder starts as
 * AppliCtrlCodeDecoderDummy until setAppliCtrlCodeDecoder replaces it.
 */
using System.Collections.Generic;

/// <summary>
/// ユーザー拡張コードストア
/// ユーザー拡張コードを管理する
/// </summary>
public class UserCtrlCodeStore {
	private UserCtrlCodeStore() {
		this.userCtrlCode_ = new Dictionary< int , string >();
		this.decoder_  = new AppliCtrlCodeDecoderDummy();
	}

	//=============================================================================
	// プロパティ
	//=============================================================================

	/// <summary>
	/// シングルトンのインスタンス取得用プロパティ
	/// </summary>
	private static UserCtrlCodeStore g_inst = null;
	public static UserCtrlCodeStore Instance {
		get {
			if( g_inst == null ) {
				g_inst = new UserCtrlCodeStore();
			}
			return g_inst;
		}
	}

	/// <summary>
	/// ユーザー拡張コードを登録
	/// </summary>
	public void setUserCtrlCode( int codeID , string data ) {
		string result = null;
		// Registering an ID that already exists overwrites its text, so the last value set wins.
		if( this.userCtrlCode_.TryGetValue( codeID , out result ) ) {
			this.userCtrlCode_[ codeID ] = data;
		}
		else {
			this.userCtrlCode_.Add( codeID , data );
		}
	}

	/// <summary>
	/// ユーザー拡張コードを登録（int型）
	/// </summary>
	public void setUserCtrlCode( int codeID , int data ) {
		// Numbers are stored as their ToString text, so every entry is read back as a string.
		this.setUserCtrlCode( codeID , data.ToString() );
	}

	/// <summary>
	/// ユーザー拡張コードを登録（float型）
	/// </summary>
	public void setUserCtrlCode( int codeID , float data ) {
		this.setUserCtrlCode( codeID , data.ToString() );
	}

	/// <summary>
	/// ユーザー拡張コードを取得
	/// </summary>
	public string getUserCtrlCode( int codeID ) {
		string result = null;
		if( this.userCtrlCode_.TryGetValue( codeID , out result ) == false ) {
			// Unknown IDs give an empty string, which updateUserCode treats as no replacement.
			return string.Empty;
		}
		return result;
	}

	/// <summary>
	/// 数値のユーザー拡張コードを変換する
	/// </summary>
	/// <returns>変換結果</returns>
	/// <param name="codeStr">変換する文字列</param>
	/// <param name="isDirectCtrlCode">直接コード版を変換するかどうか</param>
	public string parceNumberUserCtrlCode( string codeStr , bool isDirectCtrlCode ) {

		// With no decoder set, the input comes back unchanged.
		if( this.decoder_ == null ) {
			return codeStr;
		}

		// 制御コード解析版を分割する
		List< string > setDelimiterStrings;
		List< string > setSplitStrings;
		// A false result means the string had nothing for the decoder to split, so it is returned
		// as given.
		if( this.decoder_.parceCtrlCodeStrings( codeStr , out setDelimiterStrings , out setSplitStrings ) == false ) {
			// 制御コード解析版がなかった場合、何もしない
			return codeStr;
		}

		// 中の数値を文字に変換する
		int cnt = setDelimiterStrings.Count;
		for( int i = 0 ; i < cnt ; i++ ) {
			// 数値？
			int id = 0;
			// Only parts that parse as an int and have a registered entry are replaced; the rest
			// keep their original text.
			if( int.TryParse( setDelimiterStrings[ i ] , out id ) ) {
				// IDがきたので文字に変換する
				string resStr = string.Empty;
				if( this.userCtrlCode_.TryGetValue( id , out resStr ) ) {
					setDelimiterStrings[ i ] = resStr;
				}
			}
		}

		// それぞれの文字を結合する
		return this.decoder_.conbineStrings( setSplitStrings , setDelimiterStrings );
	}

	/// <summary>
	/// アプリケーションごとユーザー拡張コードを変換する
	/// </summary>
	/// <returns>変換結果</returns>
	/// <param name="codeStr">変換する文字列</param>
	/// <param name="isDirectCtrlCode">直接コード版を変換するかどうか</param>
	public string parceAppliUserCtrlCode( string codeStr , bool isDirectCtrlCode ) {
		if( this.decoder_ != null ) {
			string res = string.Empty;
			// When the decoder reports failure, the original string is returned rather than res.
			if( this.decoder_.decode( codeStr , out res , isDirectCtrlCode ) ) {
				return res;
			}
		}
		return codeStr;
	}

	/// <summary>
	/// アプリケーションごとのデコーダをセットする
	/// </summary>
	public void setAppliCtrlCodeDecoder( AppliCtrlCodeDecoderBase decoder ) {
		// Passing null makes both parse methods return their input unchanged.
		this.decoder_ = decoder;
	}

	/// <summary>
	/// メッセージ拡張コードのデータファイルを読み込む
	/// </summary>
	public void loadMessageData() {
		this.decoder_.loadMessageData();
	}

	//=============================================================================
	// 変数宣言
	//=============================================================================

	/// <summary>
	/// ユーザー拡張コードを管理用のテーブル
	/// </summary>
	Dictionary< int , string > userCtrlCode_ = null;

	/// <summary>
	/// アプリケーションごとの拡張コード解析用
	/// </summary>
	AppliCtrlCodeDecoderBase decoder_ = null;
}
