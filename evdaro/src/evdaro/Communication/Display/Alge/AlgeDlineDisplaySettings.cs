namespace evdaro.Communication.Display.Alge;

/// <summary>
/// The connection to an ALGE GAZ / D-line board; its lines end with a carriage return unless
/// LineEnd is set.
/// </summary>
public class AlgeDlineDisplaySettings : CommunicationSettings
{
	public AlgeDlineDisplaySettings()
	{
		this.LineEnd = new List<byte> { 13 };
	}
}
