using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;

namespace evdaro.Communication.Timing;

/// <summary>
/// Writes timing settings as their own type's properties after a "$type" property holding the
/// type's name, and reads them back as the registered settings type of that name.
/// </summary>
public class JsonTimingSettingsConverter : JsonConverter<ITimingSettings>
{
	const string TypeProperty = "$type";

	readonly List<Type> timingSettingsTypes;

	public JsonTimingSettingsConverter(List<Type> timingSettingsTypes)
	{
		this.timingSettingsTypes = timingSettingsTypes;
	}

	public override ITimingSettings Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
	{
		var json = JsonNode.Parse(ref reader)?.AsObject();
		if (json == null)
			return null;

		var typeName = json[TypeProperty]?.GetValue<string>();
		var type = this.timingSettingsTypes.FirstOrDefault(t => t.Name == typeName)
			?? throw new JsonException($"'{typeName}' is not a registered timing settings type");

		json.Remove(TypeProperty);
		return (ITimingSettings)json.Deserialize(type, options);
	}

	public override void Write(Utf8JsonWriter writer, ITimingSettings value, JsonSerializerOptions options)
	{
		var json = JsonSerializer.SerializeToNode(value, value.GetType(), options).AsObject();
		json.Insert(0, TypeProperty, value.GetType().Name);
		json.WriteTo(writer, options);
	}
}
