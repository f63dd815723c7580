namespace evdaro.Client.Connection;

/// <summary>
/// The state of a device client connection (the timing device). Line communications and the
/// remote redirect use evdaro.Communication.ConnectionState.
/// </summary>
public enum ConnectionState
{
	INACTIVE,
	CONNECTING,
	ACTIVE
}
