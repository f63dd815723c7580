namespace evdaro.Communication.Display.Mled;

/// <summary>
/// The connection to an FDS MLED panel and the brightness of its lines.
/// </summary>
public class FdsMledDisplaySettings : CommunicationSettings
{
	/// <summary>
	/// Sent with every line.
	/// </summary>
	public MledBrightness Brightness { get; set; } = MledBrightness.Brightness100;
}
