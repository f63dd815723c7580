using evdaro.Competition;

namespace evdaro.Communication.Timing;

/// <summary>
/// A transponder (or bib) seen by a timing device at Timestamp on Channel.
/// </summary>
public class PassingEventArgs : EventArgs
{
	public PassingEventArgs(string bib, Time timestamp)
	{
		this.Bib = bib;
		this.Timestamp = timestamp;
	}

	/// <summary>
	/// What the device identifies the passing by: a bib or a transponder code.
	/// </summary>
	public string Bib { get; }

	/// <summary>
	/// The bib as a number; 0 when Bib is not a whole number.
	/// </summary>
	public int BibInteger => Competition.Bib.FromString(this.Bib)?.BibInteger ?? 0;

	public Time Timestamp { get; }

	public string Channel { get; set; }

	/// <summary>
	/// True for a detection the device read back from its memory rather than as it happened.
	/// </summary>
	public bool IsStoredDetection { get; set; }
}
