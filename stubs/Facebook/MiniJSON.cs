// Stand-in for the Facebook SDK's Facebook.MiniJSON.Json: parsing is handed to System.Text.Json.

using System.Collections.Generic;
using System.Text.Json;

namespace Facebook.MiniJSON
{
	public static class Json
	{
		/// <summary>
		/// Turns JSON text into plain objects: an object becomes Dictionary&lt;string, object&gt;, an
		/// array List&lt;object&gt;, a string string, a whole number long (double when it has a fraction,
		/// an exponent or does not fit in a long), true/false bool and null null. Null, empty or
		/// malformed text gives null.
		/// </summary>
		public static object Deserialize(string json)
		{
			if (string.IsNullOrEmpty(json))
			{
				return null;
			}

			try
			{
				using (JsonDocument document = JsonDocument.Parse(json))
				{
					return ToPlainObject(document.RootElement);
				}
			}
			catch (JsonException)
			{
				return null;
			}
		}

		static object ToPlainObject(JsonElement element)
		{
			switch (element.ValueKind)
			{
				case JsonValueKind.Object:
				{
					Dictionary<string, object> result = new Dictionary<string, object>();
					foreach (JsonProperty property in element.EnumerateObject())
					{
						// A repeated key keeps its last value.
						result[property.Name] = ToPlainObject(property.Value);
					}
					return result;
				}
				case JsonValueKind.Array:
				{
					List<object> result = new List<object>();
					foreach (JsonElement item in element.EnumerateArray())
					{
						result.Add(ToPlainObject(item));
					}
					return result;
				}
				case JsonValueKind.String:
					return element.GetString();
				case JsonValueKind.Number:
				{
					long whole;
					if (element.TryGetInt64(out whole))
					{
						return whole;
					}
					return element.GetDouble();
				}
				case JsonValueKind.True:
					return true;
				case JsonValueKind.False:
					return false;
				default:
					return null;
			}
		}
	}
}
