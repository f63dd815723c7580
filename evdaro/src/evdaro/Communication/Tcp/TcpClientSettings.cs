namespace evdaro.Communication.Tcp;

[Serializable]
public class TcpClientSettings
{
	public string RemoteHost { get; set; } = "localhost";

	public int RemotePort { get; set; }

	public override string ToString()
	{
		return this.RemoteHost + ":" + this.RemotePort;
	}
}

/// <summary>
/// Listens on every interface for the clients that send to this program (e.g. an exporter).
/// </summary>
[Serializable]
public class TcpServerSettings
{
	public int LocalPort { get; set; }

	public override string ToString()
	{
		return "*:" + this.LocalPort;
	}
}
