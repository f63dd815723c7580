namespace evdaro.Communication.Display.Mled;

public class FdsMledDisplaySettings
{
	/// <summary>
	/// Sent with every line.
	/// </summary>
	public MledBrightness Brightness { get; set; } = MledBrightness.Brightness100;
}
