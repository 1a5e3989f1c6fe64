/*
 * Read-only Json.NET converter for FashionConfig. ReadJson loads the object, copies id, type and
 * quality as ints, and turns the two nested fields into their runtime forms through TokenText.
 * TokenText accepts either JSON text held inside a string or an inline value. Null or missing
 * nested fields fall back to a JsonNull instance or an empty list.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Base
{
	public class FashionConfigConverter : JsonConverter
	{
		public override bool CanWrite
		{
			get { return false; }
		}

		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			throw new NotSupportedException("FashionConfigConverter should only be used while deserializing.");
		}

		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			if (reader.TokenType == JsonToken.Null)
			{
				return null;
			}
			JObject jObject = JObject.Load(reader);
			FashionConfig config = new FashionConfig();
			// The explicit casts throw if id, type or quality is missing or null.
			config.id = (int)jObject["id"];
			config.type = (int)jObject["type"];
			config.quality = (int)jObject["quality"];
			config.trasformatInfo = JsonUtility.ToObjectFromJS(TokenText(jObject["trasformatInfo"]));
			if (config.trasformatInfo == null)
			{
				config.trasformatInfo = JsonNull.GetInstance();
			}
			string connect = TokenText(jObject["modelConnectInfo"]);
			config.modelConnectInfo = string.IsNullOrEmpty(connect) ? null : JsonConvert.DeserializeObject<List<int>>(connect);
			if (config.modelConnectInfo == null)
			{
				config.modelConnectInfo = new List<int>();
			}
			return config;
		}

		private static string TokenText(JToken token)
		{
			if (token == null || token.Type == JTokenType.Null)
			{
				return null;
			}
			if (token.Type == JTokenType.String)
			{
				return (string)token;
			}
			// Non-string tokens are re-serialized compactly, so an inline array such as [1,2]
			// yields the text "[1,2]".
			return token.ToString(Formatting.None);
		}

		public override bool CanConvert(Type objectType)
		{
			return objectType == typeof(FashionConfig);
		}
	}
}
