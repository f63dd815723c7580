namespace evdaro.Communication;

/// <summary>
/// A connection that can be started, stopped and shown (a line communication, a timing device,
/// the remote redirect).
/// </summary>
public interface ICommunicationControl
{
	string InfoString { get; }

	ConnectionState ConnectionState { get; }

	event EventHandler<ConnectionStateChangedEventArgs> ConnectionStateChanged;

	void Connect();

	void Disconnect(bool isReconnect = false);

	void Reconnect();

	/// <summary>
	/// The settings object the connection runs on, the one the config saves: a change to it takes
	/// effect on Reconnect.
	/// </summary>
	object GetSettings();
}

/// <summary>
/// The settings of an ICommunicationControl.
/// </summary>
public interface ICommunicationSettings
{
}
