// Stand-in for LitJSON's JsonMapper and JsonData, handed on to System.Text.Json.
using System.Text.Encodings.Web;
using System.Text.Json;

namespace LitJson
{
	public static class JsonMapper
	{
		public static JsonData ToObject(string json)
		{
			return new JsonData(JsonDocument.Parse(json).RootElement);
		}
	}

	public class JsonData
	{
		static readonly JsonSerializerOptions Plain = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
		readonly JsonElement element;

		public JsonData(JsonElement element)
		{
			this.element = element;
		}

		// The member under key, or null when there is none.
		public JsonData this[string key]
		{
			get
			{
				JsonElement v;
				return element.ValueKind == JsonValueKind.Object && element.TryGetProperty(key, out v) ? new JsonData(v) : null;
			}
		}

		public string ToJson()
		{
			return JsonSerializer.Serialize(element, Plain);
		}

		public override string ToString()
		{
			return element.ValueKind == JsonValueKind.String ? element.GetString() : ToJson();
		}
	}
}
