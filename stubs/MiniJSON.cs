// Replacement for MiniJSON on Newtonsoft.Json: Hashtable, ArrayList, string, numbers, bool and null
// to and from JSON text. Numbers decode as float, as the callers unbox them; malformed text decodes to null.
using System.Collections;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public static class MiniJSON
{
	public static string JsonEncode(object json) { return JsonConvert.SerializeObject(json); }

	public static object JsonDecode(string json)
	{
		if (json == null) return null;
		try {
			JsonTextReader reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None };
			return ToPlain(JToken.ReadFrom(reader));
		} catch (JsonException) {
			return null;
		}
	}

	private static object ToPlain(JToken token)
	{
		switch (token.Type) {
		case JTokenType.Object:
			Hashtable table = new Hashtable();
			foreach (JProperty p in ((JObject)token).Properties()) table[p.Name] = ToPlain(p.Value);
			return table;
		case JTokenType.Array:
			ArrayList list = new ArrayList();
			foreach (JToken item in (JArray)token) list.Add(ToPlain(item));
			return list;
		case JTokenType.Integer:
		case JTokenType.Float:
			return token.Value<float>();
		case JTokenType.Boolean:
			return token.Value<bool>();
		case JTokenType.Null:
			return null;
		default:
			return token.Value<string>();
		}
	}
}
