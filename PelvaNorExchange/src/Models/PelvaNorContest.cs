/*
 * Maps a contest from the JSON keys ID, Name and NameShort; ToString yields the name, or null when
 * Name is unset.
 */
using System.Text.Json.Serialization;

namespace PelvaNorExchange.Models;

public class PelvaNorContest
{
    [JsonPropertyName("ID")]
    public int? Id { get; set; }
    [JsonPropertyName("Name")]
    public string Name { get; set; }
    [JsonPropertyName("NameShort")]
    public string NameShort { get; set; }

    public override string ToString()
    {
        return Name;
    }
}
