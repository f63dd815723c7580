namespace evdaro.Communication.Timing;

// The other events a timing device may raise (PelvanorUbidium declares them). No device here
// raises them and nothing reads them, so they carry nothing.

public class HeartbeatEventArgs : EventArgs
{
}

public class ChannelStatesEventArgs : EventArgs
{
}

public class StageEventArgs : EventArgs
{
}

public class RuntimeEventArgs : EventArgs
{
}

public class TotaltimeEventArgs : EventArgs
{
}

public class SpeedEventArgs : EventArgs
{
}
