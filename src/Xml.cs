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
	/// データをXML文字列に (UTF-8 declaration, no byte order mark)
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
			return settings.Encoding.GetString(stream.ToArray());
		}
	}

	/// <summary>
	/// XML文字列をデータに. Text that is not XML of T throws (SaveLoad catches it).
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
