using evdaro.Communication.Serial;
using evdaro.Communication.Tcp;

namespace evdaro.Communication;

public enum CommunicationTypes
{
	TcpClient,
	TcpServer,
	SerialPort
}

/// <summary>
/// How received data is handed on: RawText gives the text between LineBegin and LineEnd as a line.
/// </summary>
public enum Layer
{
	RawText
}

[Serializable]
public class CommunicationSettings
{
	public CommunicationTypes Type { get; set; } = CommunicationTypes.TcpClient;

	public TcpClientSettings TcpClient { get; set; } = new TcpClientSettings();

	public TcpServerSettings TcpServer { get; set; } = new TcpServerSettings();

	public SerialPortSettings SerialPort { get; set; } = new SerialPortSettings();

	/// <summary>
	/// The bytes a line starts with; bytes before them are dropped. Empty: a line starts right
	/// after the previous one.
	/// </summary>
	public List<byte> LineBegin { get; set; } = new List<byte>();

	/// <summary>
	/// The bytes a line ends with (LF unless set). Empty: every chunk read is a line.
	/// </summary>
	public List<byte> LineEnd { get; set; } = new List<byte> { 10 };

	public Layer Layer { get; set; } = Layer.RawText;

	public override string ToString()
	{
		return this.Type switch
		{
			CommunicationTypes.TcpServer => this.TcpServer.ToString(),
			CommunicationTypes.SerialPort => this.SerialPort.ToString(),
			_ => this.TcpClient.ToString()
		};
	}
}
