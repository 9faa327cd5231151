// Stand-in for LitJson's JsonData (a parsed JSON value): member lookup and its text, over a Newtonsoft.Json token.
using System.Collections.Generic;
using System.Globalization;
using Newtonsoft.Json.Linq;

namespace LitJson
{
	public class JsonData
	{
		private readonly JToken token_;

		internal JsonData(JToken token)
		{
			token_ = token;
		}

		// as LitJson: a missing member is an error, an explicit null member is null
		public JsonData this[string name]
		{
			get
			{
				JToken value = ((JObject)token_).GetValue(name);
				if (value == null) throw new KeyNotFoundException(name);
				return value.Type == JTokenType.Null ? null : new JsonData(value);
			}
		}

		public override string ToString()
		{
			JValue value = token_ as JValue;
			return value != null ? System.Convert.ToString(value.Value, CultureInfo.InvariantCulture) : token_.ToString();
		}
	}
}
