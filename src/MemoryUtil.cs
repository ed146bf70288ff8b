/*
 * Converts between UTF-8 byte arrays and strings, turns bytes back into objects by reading them as
 * XML, and creates objects and arrays from a runtime Type. ToData builds on ToStringUTF8, and null
 * input passes through the conversions as null.
 */
using System;
using System.Text;

/// <summary>
/// バイト列・文字列・インスタンス生成の小道具
/// </summary>
public static class MemoryUtil
{
	/// <summary>
	/// UTF-8のバイト列を文字列に (nullはnullのまま)
	/// </summary>
	public static string ToStringUTF8(byte[] bytes)
	{
		if (bytes == null)	return null;
		return Encoding.UTF8.GetString(bytes);
	}

	/// <summary>
	/// 文字列をUTF-8のバイト列に (nullはnullのまま)
	/// </summary>
	public static byte[] ToByte(string str)
	{
		if (str == null)	return null;
		return Encoding.UTF8.GetBytes(str);
	}

	/// <summary>
	/// バイト列をデータに戻す. Xml.SerializeObjectが書くXMLとして読む(.NETにはもうバイナリフォーマッタがない).
	/// 読めないバイト列はdefault(T)になるので、壊れたセーブファイルはセーブなしとして読まれる.
	/// </summary>
	public static T ToData<T>(byte[] bytes)
	{
		if (bytes == null)	return default(T);

		try
		{
			// A parse failure is logged with the target type's name and falls through to
			// default(T).
			return Xml.DeserializeObject<T>(ToStringUTF8(bytes));
		}
		catch (Exception e)
		{
			Debug.LogWarning("[MemoryUtil] can't read " + typeof(T).Name + " : " + e.Message);
		}
		return default(T);
	}

	/// <summary>
	/// 型からインスタンスを生成 (非公開のコンストラクタも使う)
	/// </summary>
	public static object New(Type type)
	{
		return Activator.CreateInstance(type, true);
	}

	/// <summary>
	/// 要素の型と長さから配列を生成
	/// </summary>
	public static Array NewArray(Type elementType, int length)
	{
		return Array.CreateInstance(elementType, length);
	}
}
