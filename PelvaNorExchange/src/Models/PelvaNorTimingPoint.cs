/*
 * Maps a timing point from JSON, keeping only its Name field.
 */
using System.Text.Json.Serialization;

namespace PelvaNorExchange.Models;

public class PelvaNorTimingPoint
{
    [JsonPropertyName("Name")]
    public string Name { get; set; }
}
