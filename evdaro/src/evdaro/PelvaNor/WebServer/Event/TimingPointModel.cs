/*
 * Timing point as read from JSON, holding only its name.
 */
using System.Text.Json.Serialization;

namespace evdaro.PelvaNor.WebServer.Event;

public class TimingPointModel
{
	[JsonPropertyName("Name")]
  public string Name { get; set; }
}
