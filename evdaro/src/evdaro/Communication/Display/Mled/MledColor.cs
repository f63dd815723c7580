namespace evdaro.Communication.Display.Mled;

/// <summary>
/// The colours of an RGB LED panel: the int value sets the red (1), green (2) and blue (4) LEDs.
/// </summary>
public enum MledColor
{
	Red = 1,
	Green = 2,
	Yellow = 3,
	Blue = 4,
	Magenta = 5,
	Cyan = 6,
	White = 7,
}
