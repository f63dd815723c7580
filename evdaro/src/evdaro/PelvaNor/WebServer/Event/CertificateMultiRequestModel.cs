/*
 * Holds the JSON "Certificates" list of names, which starts empty rather than null.
 */
using System.Text.Json.Serialization;

namespace evdaro.PelvaNor.WebServer.Event;

public class CertificateMultiRequestModel
{
    [JsonPropertyName("Certificates")]
    public List<string> Certificates { get; set; } = new();
}
