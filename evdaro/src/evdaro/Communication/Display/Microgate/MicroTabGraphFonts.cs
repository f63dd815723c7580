namespace evdaro.Communication.Display.Microgate;

/// <summary>
/// The fonts of a MicroTab graphic board; the int value is the font's height in pixels, sent in
/// the frame.
/// </summary>
public enum MicroTabGraphFonts
{
	ArialRounded16 = 16,
	ArialRounded24 = 24,
	ArialRounded40 = 40,
}
