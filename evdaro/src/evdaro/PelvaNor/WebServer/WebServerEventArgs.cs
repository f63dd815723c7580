/*
 * Competitor fields shared by webhook events, plus whether an event came from the local server or
 * the remote hub.
 */
namespace evdaro.PelvaNor.WebServer;

public class WebServerEventArgs : EventArgs
{
    public string? CompetitorId { get; set; }
    public int Bib { get; set; }
    public string? Lastname { get; set; }

    /// <summary>
    /// Defaults to Local, the first enum member, which local posts leave unset.
    /// </summary>
    public WebHookSources Source { get; set; }
    public enum WebHookSources
    {
        Local,
        Remote
    }
}
