/*
 * Converts objects to and from XML strings with XmlSerializer. Serializing writes indented UTF-8
 * without a BOM into memory, and the bytes are then decoded with that same encoding.
 */
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

/// <summary>
/// XmlSerializer で public なフィールド・プロパティをXML文字列との間で変換する
/// </summary>
public static class Xml
{
	/// <summary>
	/// データをXML文字列に (UTF-8宣言付き, BOMなし)
	/// </summary>
	public static string SerializeObject<T>(T data)
	{
		XmlSerializer serializer = new XmlSerializer(typeof(T));
		XmlWriterSettings settings = new XmlWriterSettings();
		settings.Encoding = new UTF8Encoding(false);
		settings.Indent = true;

		using (MemoryStream stream = new MemoryStream())
		{
			using (XmlWriter writer = XmlWriter.Create(stream, settings))
			{
				serializer.Serialize(writer, data);
			}
			// The writer's using block has already closed, so its buffered output is flushed into
			// the stream before ToArray reads it.
			return settings.Encoding.GetString(stream.ToArray());
		}
	}

	/// <summary>
	/// XML文字列をデータに. TのXMLでない文字列は例外を投げる (SaveLoadが受け止める).
	/// </summary>
	public static T DeserializeObject<T>(string xml)
	{
		XmlSerializer serializer = new XmlSerializer(typeof(T));

		using (StringReader reader = new StringReader(xml))
		{
			return (T)serializer.Deserialize(reader);
		}
	}
}
