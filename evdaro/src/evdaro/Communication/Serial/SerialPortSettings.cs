namespace evdaro.Communication.Serial;

/// <summary>
/// A serial port, 8 data bits, no parity, one stop bit.
/// </summary>
[Serializable]
public class SerialPortSettings
{
	public string PortName { get; set; } = "COM1";

	public int BaudRate { get; set; } = 9600;

	public override string ToString()
	{
		return this.PortName + " " + this.BaudRate;
	}
}
