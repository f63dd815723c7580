using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using System;
using System.Dynamic;

namespace Screens.Packets.Converter
{
	/// <summary>
	/// Stores a dynamic value as one JSON string token, so the value is encoded twice on the wire.
	/// </summary>
	class DataContextConverter : JsonConverter
	{
		public override bool CanConvert(Type objectType)
		{
			// Accepts any type because it is applied only through JsonConverter attributes.
			return true;
		}

		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			// Reads the current token as text; a JSON null stays null.
			var stringValue = reader.Value?.ToString();
			if (stringValue == null)
				return null;
			// A string that starts with "{" becomes an ExpandoObject, and one that starts with "["
			// becomes an ExpandoObject array.
			if (stringValue.StartsWith("{"))
				return JsonConvert.DeserializeObject<ExpandoObject>(stringValue);
			if (stringValue.StartsWith("["))
				return JsonConvert.DeserializeObject<ExpandoObject[]>(stringValue);

			// Any other text is read as the JSON of a string, number or boolean and comes back as that
			// value; an object or array after leading whitespace raises NotSupportedException.
			if (JToken.Parse(stringValue) is JValue scalar)
				return scalar.Value;
			throw new NotSupportedException();
		}

		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			var settings = new JsonSerializerSettings
			{
				Formatting = Formatting.None,
				TypeNameHandling = TypeNameHandling.None,
				NullValueHandling = NullValueHandling.Include,
			};
			// Writes enums as names instead of numbers.
			settings.Converters.Add(new StringEnumConverter());
			var result = JsonConvert.SerializeObject(value, settings);
			// Writes the serialized text as a string value, which ReadJson then parses.
			writer.WriteValue(result);
		}
	}
}
