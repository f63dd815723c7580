using evdaro.Communication;

namespace evdaro.Screens;

/// <summary>
/// The connection to a Screens server (TCP client unless set): one JSON packet a line, each line
/// ended with LineEnd (LF).
/// </summary>
[Serializable]
public class ScreensPortSettings : CommunicationSettings
{
}

/// <summary>
/// The ports a ScreensClient sends to, each its own connection.
/// </summary>
public class ScreensClientSettings
{
	public List<ScreensPortSettings> Ports { get; set; } = new List<ScreensPortSettings>();
}
