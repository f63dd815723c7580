using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;

namespace evdaro.Settings;

/// <summary>
/// Writes a value declared as <typeparamref name="T"/> with all properties of its actual type and
/// the type's name in "$type", and reads it back as that type. The types must be given.
/// </summary>
public class CustomJsonConverter<T> : JsonConverter<T> where T : class
{
	private const string TypeProperty = "$type";

	private readonly Type[] _types;

	public CustomJsonConverter(Type[] types)
	{
		this._types = types;
	}

	public override T Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
	{
		if (JsonNode.Parse(ref reader) is not JsonObject json)
			return null;

		var typeName = json[TypeProperty]?.GetValue<string>();
		var type = this._types.FirstOrDefault(t => t.Name == typeName)
			?? throw new JsonException($"Unknown {typeof(T).Name} type '{typeName}'.");

		json.Remove(TypeProperty);
		return (T)json.Deserialize(type, this.Inner(type, options));
	}

	public override void Write(Utf8JsonWriter writer, T value, JsonSerializerOptions options)
	{
		var json = new JsonObject { [TypeProperty] = value.GetType().Name };
		foreach (var property in JsonSerializer.SerializeToNode(value, value.GetType(), this.Inner(value.GetType(), options)).AsObject().ToList())
		{
			json[property.Key] = property.Value?.DeepClone();
		}

		json.WriteTo(writer, options);
	}

	/// <summary>
	/// A value of <typeparamref name="T"/> itself is read and written without this converter, which
	/// would otherwise be called for it again and again.
	/// </summary>
	private JsonSerializerOptions Inner(Type type, JsonSerializerOptions options)
	{
		if (type != typeof(T))
			return options;

		var inner = new JsonSerializerOptions(options);
		inner.Converters.Remove(this);
		return inner;
	}
}
