// Stand-in for the MiniJSON plug-in (MiniJSON.Json); not the real MiniJSON. Parsing is handed to System.Text.Json and
// the result is given in MiniJSON's shapes: Dictionary<string, object>, List<object>, long, double, bool, string, null.
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;

namespace MiniJSON
{
	public static class Json
	{
		/// <summary>The value the JSON text holds, or null when the text is null or not valid JSON.</summary>
		public static object Deserialize(string json)
		{
			if (json == null) return null;
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip }))
					return convert(doc.RootElement);
			}
			catch (JsonException) { return null; }
		}

		static object convert(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					var dict = new Dictionary<string, object>();
					foreach (JsonProperty p in e.EnumerateObject()) dict[p.Name] = convert(p.Value);
					return dict;
				case JsonValueKind.Array:
					var list = new List<object>();
					foreach (JsonElement x in e.EnumerateArray()) list.Add(convert(x));
					return list;
				case JsonValueKind.String: return e.GetString();
				case JsonValueKind.Number:
					if (e.TryGetInt64(out long l)) return l;
					return double.Parse(e.GetRawText(), NumberStyles.Float, CultureInfo.InvariantCulture);
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				default: return null;
			}
		}
	}
}
