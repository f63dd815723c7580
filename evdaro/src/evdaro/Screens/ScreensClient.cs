using Newtonsoft.Json;

namespace evdaro.Screens;

/// <summary>
/// Sends Screens.Packets to the Screens servers of its settings: each packet as one line of JSON
/// with its type name ("$type", also on the packets inside a batch), so the server reads it back
/// as the packet it was.
/// </summary>
public class ScreensClient
{
	private static readonly JsonSerializerSettings _jsonSettings = new JsonSerializerSettings
	{
		TypeNameHandling = TypeNameHandling.Auto,
		Formatting = Formatting.None,
	};

	public List<Communication.Communication> Ports { get; }

	public ScreensClient(ScreensClientSettings settings)
	{
		this.Ports = settings.Ports.Select(p => new Communication.Communication(p)).ToList();
	}

	public void Connect()
	{
		this.Ports.ForEach(p => p.Connect());
	}

	public void Disconnect(bool isReconnect = false)
	{
		this.Ports.ForEach(p => p.Disconnect(isReconnect));
	}

	public void Send(object packet)
	{
		var json = JsonConvert.SerializeObject(packet, typeof(object), _jsonSettings);
		this.Ports.ForEach(p => p.SendEncapsulated(json));
	}
}
