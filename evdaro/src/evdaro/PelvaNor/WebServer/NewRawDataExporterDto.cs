/*
 * Holds one parsed raw timing record, with the time kept as a decimal number of seconds.
 */
namespace evdaro.PelvaNor.WebServer;

public class NewRawDataExporterDto
{
    public int EventId { get; set; }
    public int Bib { get; set; }
    public string? TimingPoint { get; set; }
    public decimal? Time { get; set; }
}
