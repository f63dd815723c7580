namespace evdaro.Communication;

/// <summary>
/// The state of a line communication, a remote connection or a timing device.
/// </summary>
public enum ConnectionState
{
	Disconnected,
	Connecting,
	Connected
}

public class ConnectionStateChangedEventArgs : EventArgs
{
	public ConnectionState NewState { get; }
	public ConnectionState OldState { get; }

	public ConnectionStateChangedEventArgs(ConnectionState newState, ConnectionState oldState)
	{
		this.NewState = newState;
		this.OldState = oldState;
	}
}
