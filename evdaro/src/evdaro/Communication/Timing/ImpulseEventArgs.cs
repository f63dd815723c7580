using evdaro.Competition;

namespace evdaro.Communication.Timing;

/// <summary>
/// An impulse (a timing channel fired: a photocell, a start gate, a key, a marker) at Timestamp.
/// </summary>
public class ImpulseEventArgs : EventArgs
{
	public Time Timestamp { get; set; }

	public string Channel { get; set; }

	/// <summary>
	/// The bib a device gave with the impulse, if any.
	/// </summary>
	public string Bib { get; set; }

	/// <summary>
	/// The bib as a number; 0 when there is none or it is not a whole number.
	/// </summary>
	public int BibInteger => Competition.Bib.FromString(this.Bib)?.BibInteger ?? 0;

	/// <summary>
	/// What the device tags the impulse with; mappings compare its ToString().
	/// </summary>
	public object Tag { get; set; }

	/// <summary>
	/// True for the release edge of a channel, on devices that report both edges.
	/// </summary>
	public bool FlankeIsReleased { get; set; }
}
