/*
 * Exporter definition read from JSON, with checks that sort it into a local TCP, local HTTP or
 * remote HTTP exporter. Each check first tests the destination type, then the destination string,
 * then matches the data expression against one of the fixed field-list patterns. An exporter can
 * pass none of the checks.
 */
using System.Text.Json.Serialization;
using System.Text.RegularExpressions;

namespace evdaro.PelvaNor.WebServer.Event;

public class ExporterModel
{
	[JsonPropertyName("ID")]
  public int Id { get; set; }

	[JsonPropertyName("Name")]
  public string Name { get; set; }

	[JsonPropertyName("DestinationType")]
  public string DestinationType { get; set; }

  [JsonPropertyName("Destination")]
  public string Destination { get; set; }

  [JsonPropertyName("Data")]
  public string Data { get; set; }

  /// <summary>
  /// Exact, case-sensitive comparisons, so a lower-case "http" counts as neither type.
  /// </summary>
  public bool IsHttp => DestinationType == "HTTP";
  public bool IsTcpIp => DestinationType == "TCP";

  public string DisplayInfo => $"{DestinationType}: {Destination} => {Data}";

  /// <summary>
  /// Data must start with the field list Event.ID, RD_TimingPoint, BIB, RD_Time, joined with ";"
  /// literals, with any spacing and any letter case: the receivers read the fields by position.
  /// </summary>
  private static Regex regexDataLocalHttp = new Regex(@"^\s*\[Event\.ID\]\s*&\s*""" + ";" + @"""\s*&\s*\[RD_TimingPoint\]\s*&\s*""" + ";" + @"""\s*&\s*\[BIB\]\s*&\s*""" + ";" + @"""\s*&\s*\[RD_Time\]\s*", RegexOptions.Compiled | RegexOptions.IgnoreCase);
  /// <summary>
  /// Same field list as the HTTP pattern but without the leading Event.ID; like it, there is no end
  /// anchor, so trailing fields still match.
  /// </summary>
  private static Regex regexDataLocalTcp = new Regex(@"^\s*\[RD_TimingPoint\]\s*&\s*""" + ";" + @"""\s*&\s*\[BIB\]\s*&\s*""" + ";" + @"""\s*&\s*\[RD_Time\]\s*", RegexOptions.Compiled | RegexOptions.IgnoreCase);
  private static Regex regexDestinationLocalHost = new Regex(@"http://.*:8181/api/pelvanor/exporter", RegexOptions.Compiled | RegexOptions.IgnoreCase);

  public bool IsLocalTcpExporter
  {
    get
    {
      // Once the type is TCP, a null Destination or Data throws instead of yielding false.
      return this.IsTcpIp && this.Destination.EndsWith(":3611") && regexDataLocalTcp.IsMatch(this.Data);
    }
  }
  public bool IsLocalHttpExporter
  {
    get
    {
      return this.IsHttp && regexDestinationLocalHost.IsMatch(this.Destination) && regexDataLocalHttp.IsMatch(this.Data);
    }
  }

  public bool IsRemoteHttpExporter 
  { 
    get
    {
      // The destination must equal this address exactly, including case; the data uses the same
      // pattern as the local HTTP check.
      return this.IsHttp && this.Destination == "https://pelvanor.relay-service.example/api/pelvanor/exporter" && regexDataLocalHttp.IsMatch(this.Data);
    }
  }
}
