/*
 * Raw timing read as plain values: id, bib, a decimal time, the timing point name and an invalid
 * flag.
 */
using evdaro.Competition;
using evdaro.Extensions;
using evdaro.Wpf;

namespace evdaro.PelvaNor.WebServer.Event;

public class RawDataDto : NotifyPropertyChanged
{
  public int ID { get; set; }

  public int Bib { get; set; }

  public decimal Time { get; set; }

  public string TimingPoint { get; set; }

  public bool Invalid { get; set; }
}
