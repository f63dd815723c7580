/*
 * Event data for a newly registered competitor, adding nothing to the shared competitor fields.
 */
namespace evdaro.PelvaNor.WebServer;

public class NewCompetitorEventArgs : WebServerEventArgs
{
}
