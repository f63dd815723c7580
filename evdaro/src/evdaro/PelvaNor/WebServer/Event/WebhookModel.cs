/*
 * Webhook definition read from JSON: id, disabled flag, numeric type, name, target URL and its
 * list of field names.
 */
using System.Text.Json.Serialization;

namespace evdaro.PelvaNor.WebServer.Event;

public class WebhookModel
{
	[JsonPropertyName("ID")]
  public int Id { get; set; }
	[JsonPropertyName("Disabled")]
  public bool IsDisabled { get; set; }

  [JsonPropertyName("Type")]
  public int Type { get; set; }

  [JsonPropertyName("Name")]
  public string Name { get; set; }

  [JsonPropertyName("URL")]
  public string Url { get; set; }

  [JsonPropertyName("Fields")]
  public string[] Fields { get; set; }
}
