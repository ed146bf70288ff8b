/*
 * Looks up language-specific message text by numeric id. Each message resource is loaded lazily,
 * or all at once by setLanguage. Its text comes from a registered callback or else from a
 * Resources text asset whose name carries a language prefix, and it is kept in a static array
 * indexed by resource. getMessage(int) tries the resources in enum order and returns the first
 * match, or INVALID_MSG.
 */
using UnityEngine;

/// <summary>
/// 日本語、英語等の言語圏に合わせて言語別メッセージを提供するクラス.
/// </summary>
public class Message
{
	//持っている　メッセージリースの種類
	public enum eMessageResource
	{
		Base = 0,
		Common,
		Menu,

		MAX
	}
	
	public enum eLanguage
	{
		JP = 0,
		US,
	}

	/// <summary>
	/// One cached text per eMessageResource below MAX; a null slot means it is not loaded yet.
	/// </summary>
	static string[] textAsset = new string[(int)eMessageResource.MAX];

	private static eLanguage g_language = eLanguage.JP;
	public static eLanguage NowLanguage
	{
		get
		{
			return g_language;
		}
	}

	public static string getMessage(int msgID)
	{
		//各Asset
		for( int i = 0; i < (int)eMessageResource.MAX; ++ i )
		{
			string result = getMessage( msgID , i );
			if( result != null)
			{
				return result;
			}
		}
		return INVALID_MSG;
	}

	public static void setLanguage(eLanguage lang)
	{
		// Reloads every resource under the new language prefix.
		g_language = lang;
		
		loadAll();
	}
	
	public static string getMessage(int msgID, int msgResourceID)
	{
		if(textAsset[msgResourceID] == null)
		{
			//load
			if(!load(msgResourceID))
			{
				// The id-only overload reads this null as "not found here" and tries the next
				// resource.
				return null;
			}
		}

		string returnCharCode = "\n";
		// Example: id 12 gives the marker "\n12\n[\n". So an entry needs its id on its own line
		// after a newline, followed by a "[" line. Its message ends just before the next "\n]".
		string headMarker = returnCharCode + msgID.ToString() + returnCharCode + "[" + returnCharCode;
		int findHead 	=  textAsset[msgResourceID].IndexOf(headMarker);

		if(findHead == -1)
		{
			return null;
		}
		
		// 現在place holderがCRLFを含んでいる為、1つずらさないと開始行に入っている。
		findHead += headMarker.Length;

		
		int findEnd =  textAsset[msgResourceID].IndexOf(returnCharCode + "]",findHead);
		
		if(findEnd == -1 )
		{
			return null;
		}

		return textAsset[msgResourceID].Substring(findHead , findEnd - findHead);
	}

	public delegate string GetMessageResourceFunc(eMessageResource msg_id);
	public static GetMessageResourceFunc GetMessageResourceFuncCB = null;

	// AssetBundle を使用する場合は関数で指定する
	static bool load(int msgResourceID)
	{
		string msgData = string.Empty;
		// AssetBundle を使用するかどうか（する場合はクラスで指定）
		if (GetMessageResourceFuncCB != null) {
			msgData = GetMessageResourceFuncCB((eMessageResource)msgResourceID);
		}
		// A null or empty callback result falls back to the Resources asset.
		if (!string.IsNullOrEmpty(msgData)) {
			// AssetBundle を使用した場合の処理
			textAsset[msgResourceID] = msgData;
			return true;
		}

		// それ以外の場合はリソースから
		string resourceName = getMessageResourceName((eMessageResource)msgResourceID);
		
		string resourcePath = "Data/" + resourceName;
		TextAsset tx = (TextAsset)Resources.Load(resourcePath , typeof(TextAsset));
		if(tx == null)
		{
			return false;
		}
		
		textAsset[msgResourceID] = tx.text;
		if (textAsset[msgResourceID] != null) {
			Debug.Log("[load - message resource] "+ resourcePath);
		}
		return true;
	}

	public static void loadAll()
	{
		for( eMessageResource i = eMessageResource.Base; i < eMessageResource.MAX ; ++ i)
		{
			load((int)i);
		}
	}

	public static string getLanguageCode()
	{
		switch( NowLanguage )
		{
        case eLanguage.JP:
			return "J_" ;
        case eLanguage.US:
			return "U_" ;
		}

		return null;
	}

	// リソース名の生成
	public static string getMessageResourceName(eMessageResource msgRes)
	{
		// Example: US with Menu gives "U_msg_menu", loaded from "Data/U_msg_menu".
		string resulseCodeStr = getLanguageCode();
		string fileNameStr = string.Empty;
		
		switch(msgRes)
		{
		case eMessageResource.Base:
			fileNameStr = "msg_base";
			break;
		case eMessageResource.Common:
			fileNameStr = "msg_common";
			break;
		case eMessageResource.Menu:
			fileNameStr = "msg_menu";
			break;
		}
		
		return resulseCodeStr + fileNameStr;

	}

	public const string INVALID_MSG = "____Invalid";

}
