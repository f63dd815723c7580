/*
 * Event data for a changed competitor, adding nothing to the shared competitor fields.
 */
namespace evdaro.PelvaNor.WebServer;

public class UpdateCompetitorEventArgs : WebServerEventArgs
{
}
