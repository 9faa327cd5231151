// Stand-in for LitJson's JsonMapper (JSON text to JsonData); the parsing is handed to Newtonsoft.Json.
using Newtonsoft.Json.Linq;

namespace LitJson
{
	public class JsonMapper
	{
		public static JsonData ToObject(string json)
		{
			return new JsonData(JToken.Parse(json));
		}
	}
}
