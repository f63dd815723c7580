namespace evdaro.Communication.Display.Alge;

public class AlgeDlineDisplaySettings
{
	/// <summary>
	/// The bytes that end each line; a carriage return unless set.
	/// </summary>
	public List<byte> LineEnd { get; set; } = new List<byte> { 13 };
}
