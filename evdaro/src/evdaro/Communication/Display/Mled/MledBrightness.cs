namespace evdaro.Communication.Display.Mled;

/// <summary>
/// The int value is the digit sent in a line's frame.
/// </summary>
public enum MledBrightness
{
	Brightness25 = 1,
	Brightness50 = 2,
	Brightness75 = 3,
	Brightness100 = 4,
}
