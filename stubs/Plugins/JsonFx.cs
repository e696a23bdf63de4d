// Stand-in for the JsonFx JSON reader: hands the text to System.Text.Json and returns plain objects
// (objects as Dictionary<string, object> in text order, arrays as object[], integers as int or long,
// other numbers as double); written for this project's build.
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace JsonFx.Json
{
	public class JsonReader
	{
		static readonly JsonDocumentOptions sOptions = new JsonDocumentOptions
		{
			AllowTrailingCommas = true,
			CommentHandling = JsonCommentHandling.Skip
		};

		internal JsonReader() { }

		public static T Deserialize<T>(string value)
		{
			if (string.IsNullOrWhiteSpace(value)) return default(T);
			using (JsonDocument doc = JsonDocument.Parse(value, sOptions))
			{
				object plain = ToPlain(doc.RootElement);
				if (plain is T typed) return typed;
				if (plain == null) return default(T);
				return JsonSerializer.Deserialize<T>(doc.RootElement.GetRawText());
			}
		}

		internal static object ToPlain(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					{
						var dict = new Dictionary<string, object>();
						foreach (JsonProperty p in e.EnumerateObject()) dict[p.Name] = ToPlain(p.Value);
						return dict;
					}
				case JsonValueKind.Array:
					{
						var list = new List<object>();
						foreach (JsonElement item in e.EnumerateArray()) list.Add(ToPlain(item));
						return list.ToArray();
					}
				case JsonValueKind.String: return e.GetString();
				case JsonValueKind.Number:
					if (e.TryGetInt32(out int i)) return i;
					if (e.TryGetInt64(out long l)) return l;
					return e.GetDouble();
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				default: return null;
			}
		}
	}
}
