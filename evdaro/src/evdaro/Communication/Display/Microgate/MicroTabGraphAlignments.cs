namespace evdaro.Communication.Display.Microgate;

/// <summary>
/// How a graphic text stands to its x position; the frame sends the first letter of the name.
/// </summary>
public enum MicroTabGraphAlignments
{
	Left,
	Center,
	Right,
}
