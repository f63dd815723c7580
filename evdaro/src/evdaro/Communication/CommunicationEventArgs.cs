namespace evdaro.Communication;

public class LineReceivedEventArgs : EventArgs
{
	public string Line { get; }

	public LineReceivedEventArgs(string line)
	{
		this.Line = line;
	}
}

// Events that communications declare but nothing raises or reads.
public class ClientConnectionStateChangedEventArgs : EventArgs
{
}

public class BytesReceivedEventArgs : EventArgs
{
}

public class BytesSentEventArgs : EventArgs
{
}

public class LineSentEventArgs : EventArgs
{
}

public class ObjectReceivedEventArgs : EventArgs
{
}

public class ObjectSentEventArgs : EventArgs
{
}
