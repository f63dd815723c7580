/*
 * Holds the JSON "Contests" list of contest models, which starts empty rather than null.
 */
using System.Text.Json.Serialization;

namespace evdaro.PelvaNor.WebServer.Event;

public class ContestMultiRequestModel
{
    [JsonPropertyName("Contests")]
    public List<ContestModel> Contests { get; set; } = new();
}
