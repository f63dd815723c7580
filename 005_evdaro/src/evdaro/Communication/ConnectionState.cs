namespace evdaro.Communication;

/// <summary>
/// The state of a line communication or a remote connection. The timing device has its own
/// (evdaro.Client.Connection.ConnectionState).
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
