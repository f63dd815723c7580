/*
 * Describes a contest read from the JSON keys ID, Name and NameShort. The ID may be absent, and
 * ToString returns Name unchanged.
 */
using System.Text.Json.Serialization;

namespace evdaro.PelvaNor.WebServer.Event;

public class ContestModel
{
    [JsonPropertyName("ID")]
    public int? Id { get; set; }

    [JsonPropertyName("Name")]
    public string? Name { get; set; }

    [JsonPropertyName("NameShort")]
    public string? NameShort { get; set; }

    public override string ToString()
    {
        return Name!;
    }
}
