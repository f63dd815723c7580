/*
 * Request body naming several lists, serialized under the JSON key Listnames.
 */
using System.Text.Json.Serialization;

namespace evdaro.PelvaNor.WebServer.Event;

public class ListMultiRequestModel
{
  [JsonPropertyName("Listnames")]
	public List<string> Listnames { get; set; } = new List<string>();
}
