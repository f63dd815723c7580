namespace evdaro.Communication.Display.TagHeuer;

/// <summary>
/// The light intensity of an HL980 board; the int value is the digit sent in a line's frame.
/// </summary>
public enum Hl980Intensity
{
	Intensity25 = 1,
	Intensity50 = 2,
	Intensity75 = 3,
	Intensity100 = 4,
}
