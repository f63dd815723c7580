/*
 * Carries an account's numeric ID and name, read from the JSON keys "ID" and "Name".
 */
using System.Text.Json.Serialization;

namespace evdaro.PelvaNor.WebServer.Event;

public class AccountModel
{
    [JsonPropertyName("ID")]
    public int Id { get; set; }

    [JsonPropertyName("Name")]
    public string? Name { get; set; }
}
