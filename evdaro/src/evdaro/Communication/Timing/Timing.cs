namespace evdaro.Communication.Timing;

/// <summary>
/// A base for timing devices: the passing and impulse events. A device connects, disconnects
/// and names itself; Reconnect does both.
/// </summary>
public abstract class Timing : ITiming
{
	public event EventHandler<ImpulseEventArgs> ImpulseReceived;

	public event EventHandler<PassingEventArgs> PassingReceived;

	public abstract string InfoString { get; }

	public ConnectionState ConnectionState { get; protected set; }

	public event EventHandler<ConnectionStateChangedEventArgs> ConnectionStateChanged;

	public abstract void Connect();

	public abstract void Disconnect(bool isReconnect = false);

	public virtual void Reconnect()
	{
		this.Disconnect(true);
		this.Connect();
	}

	public abstract object GetSettings();
}
