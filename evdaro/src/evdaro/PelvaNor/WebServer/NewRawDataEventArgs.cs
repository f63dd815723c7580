/*
 * Event data for one timing record: the event ID, timing point and time, plus the inherited bib
 * and source.
 */
using evdaro.Competition;

namespace evdaro.PelvaNor.WebServer;

public class NewRawDataEventArgs : WebServerEventArgs
{
    public int EventId { get; set; }
    public string? TimingPoint { get; set; }
    public Time? Time { get; set; }
}
