using UnityEngine;
using System.Collections;


/**
 * ソーシャルサービス
 */
public class SocialBase
{
	//-----------------------------

	//公開用

	/// <summary>
	/// ログイン済みか
	/// </summary>
	public bool IsLogined;

	/// <summary>
	/// リクエストが完了したかどうか
	/// </summary>
	public bool IsDone;

	/// <summary>
	/// 最後に発生したエラー文.
	/// </summary>
	public string Error;

	/// <summary>
	/// ユーザID.
	/// </summary>
	public string ID;

	public HotWord[] HotWords;

	public string[] KeyData;

	public string ScreenID;

	public string[] Friends;

	/// <summary>
	/// MAX is what the base getType returns.
	/// </summary>
	public enum eType
	{
		Twitter,
		FB,
		Google,
		MAX
	}

	public class HotWord
	{
		public string word;
		public string link_url;
	}

	/// <summary>
	/// ログイン処理
	/// </summary>
	///
	/// <param name="key_datas">
	/// 認証用キーデータ
	/// </param>
	/// <returns>
	/// 処理結果.
	/// </returns>
	public virtual IEnumerator login(MonoBehaviour parent, string[] key_datas)
	{
		// The base class does nothing and ends at once; subclasses override these coroutines.
		yield break;
	}

	/// <summary>
	/// 投稿処理
	/// </summary>
	///
	/// <param name="tweet">
	/// 投稿するメッセージ本文
	/// </param>
	/// <param name="image">
	/// 投稿する画像
	/// </param>
	public virtual IEnumerator tweet(MonoBehaviour parent, string tweet, Texture2D image)
	{
		yield break;
	}

	/// <summary>
	/// 話題のキーワードを取得
	/// </summary>
	/// <returns>
	/// 処理結果.
	/// </returns>
	public virtual IEnumerator hotword(MonoBehaviour parent)
	{
		yield break;
	}

	/// <summary>
	/// SNSのタイプ取得
	/// </summary>
	///
	/// <returns>
	/// SNSのタイプ.
	/// </returns>
	public virtual eType getType()
	{
		return eType.MAX;
	}
}
