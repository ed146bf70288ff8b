using System;
using System.Text;

/// <summary>
/// バイト列・文字列・インスタンス生成の小道具
/// </summary>
public static class MemoryUtil
{
	/// <summary>
	/// UTF-8のバイト列を文字列に (null gives null)
	/// </summary>
	public static string ToStringUTF8(byte[] bytes)
	{
		if (bytes == null)	return null;
		return Encoding.UTF8.GetString(bytes);
	}

	/// <summary>
	/// 文字列をUTF-8のバイト列に (null gives null)
	/// </summary>
	public static byte[] ToByte(string str)
	{
		if (str == null)	return null;
		return Encoding.UTF8.GetBytes(str);
	}

	/// <summary>
	/// バイト列をデータに戻す. byte[] is returned as it is and string is read as UTF-8; any other type is read as
	/// the XML that Xml.SerializeObject writes (.NET no longer ships a binary formatter). Unreadable bytes give
	/// default(T), so a damaged save file reads as no save.
	/// </summary>
	public static T ToData<T>(byte[] bytes)
	{
		if (bytes == null)	return default(T);

		if (typeof(T) == typeof(byte[]))	return (T)(object)bytes;
		if (typeof(T) == typeof(string))	return (T)(object)ToStringUTF8(bytes);

		try
		{
			return Xml.DeserializeObject<T>(ToStringUTF8(bytes));
		}
		catch (Exception e)
		{
			Debug.LogWarning("[MemoryUtil] can't read " + typeof(T).Name + " : " + e.Message);
		}
		return default(T);
	}

	/// <summary>
	/// 型からインスタンスを生成 (non-public constructors included)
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
