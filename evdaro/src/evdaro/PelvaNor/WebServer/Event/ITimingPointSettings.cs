/*
 * Declares settings for a timing point, exposing only its readable, writable name.
 */
using evdaro.Competition;

namespace evdaro.PelvaNor.WebServer.Event
{
    public interface ITimingPointSettings
    {
        string TimingPointName { get; set; }
    }
}
