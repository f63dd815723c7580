/*
 * Raw timing read holding a Time value and a validity flag.
 */
using evdaro.Competition;
using evdaro.Wpf;

namespace evdaro.PelvaNor.WebServer.Event;

public class RawDataModel : NotifyPropertyChanged
{
	public int Id { get; set; }
	public int Bib { get; set; }
	public Time Time { get; set; }
	public bool IsValid { get; set; }
}
