/*
 * Chooses between the online service and a local web server for one event, derives base addresses
 * from that choice, and compares settings by value.
 */
namespace evdaro.PelvaNor.WebServer.Event;

public interface IPelvaNorEventSettings : IEquatable<IPelvaNorEventSettings>
{
  bool UsePelvaNorOnline { get; set; }

	string LocalWebServerHost { get; set; }

	int LocalWebServerPort { get; set; }

	string EventId { get; set; }

	int? LinkedAccountId { get; set; }

	public Uri BaseUri => new Uri((this.UsePelvaNorOnline ? "https://events.pelvanor.com" : $"http://{this.LocalWebServerHost}:{this.LocalWebServerPort}"));
	/// <summary>
	/// The local timing address always uses port 35401, whatever LocalWebServerPort holds.
	/// </summary>
	public Uri BaseTimingUri => new Uri((this.UsePelvaNorOnline ? "https://timing.pelvanor.com": $"http://{this.LocalWebServerHost}:35401"));

  /// <summary>
  /// Two null settings are equal; a null and a non-null never are, because the bool comparison
  /// fails.
  /// </summary>
  public static bool Equals(IPelvaNorEventSettings x, IPelvaNorEventSettings y)
	{
		return x?.UsePelvaNorOnline == y?.UsePelvaNorOnline
				   && x?.EventId == y?.EventId
				   && x?.LocalWebServerHost == y?.LocalWebServerHost
				   && x?.LocalWebServerPort == y?.LocalWebServerPort
				   && x?.LinkedAccountId == y?.LinkedAccountId;
	}
}
