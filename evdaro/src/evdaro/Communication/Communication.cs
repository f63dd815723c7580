using System.ComponentModel;
using System.IO;
using System.IO.Ports;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text;

namespace evdaro.Communication;

/// <summary>
/// A line communication over a TCP client, a TCP server or a serial port (Settings.Type). Connect
/// keeps it open in the background: a refused or lost connection is tried again after five
/// seconds until Disconnect. Received bytes are cut into lines by Settings.LineBegin and LineEnd
/// and handed to OnLineReceived; SendPlain writes text as it is, to every open connection.
/// Text goes both ways as Latin-1, one byte a character.
/// </summary>
public class Communication : ICommunicationControl, INotifyPropertyChanged
{
	private static readonly TimeSpan ReconnectDelay = TimeSpan.FromSeconds(5);
	private static readonly Encoding TextEncoding = Encoding.Latin1;

	private readonly List<Stream> _streams = new List<Stream>();
	private readonly object _stateLock = new object();
	private CancellationTokenSource _cts;
	private ConnectionState _connectionState = ConnectionState.Disconnected;

	public Communication(CommunicationSettings settings)
	{
		this.Settings = settings;
	}

	public CommunicationSettings Settings { get; set; }

	public ConnectionState ConnectionState
	{
		get => _connectionState;
		private set
		{
			_connectionState = value;
			OnPropertyChanged();
		}
	}

	public string InfoString => Settings?.ToString();

	public event EventHandler<ConnectionStateChangedEventArgs> ConnectionStateChanged;
	public event EventHandler<LineReceivedEventArgs> LineReceived;
	public event PropertyChangedEventHandler PropertyChanged;

	public void Connect()
	{
		lock (_stateLock)
		{
			if (_cts != null)
			{
				return;
			}

			_cts = new CancellationTokenSource();
			OnConnectionStateChanged(ConnectionState.Connecting);
			var token = _cts.Token;
			Task.Run(() => RunAsync(token));
		}
	}

	/// <summary>
	/// Closes every connection; a reconnect keeps the state until Connect sets it.
	/// </summary>
	public void Disconnect(bool isReconnect = false)
	{
		lock (_stateLock)
		{
			_cts?.Cancel();
			_cts = null;

			if (!isReconnect)
			{
				OnConnectionStateChanged(ConnectionState.Disconnected);
			}
		}
	}

	public void Reconnect()
	{
		Disconnect(true);
		Connect();
	}

	public object GetSettings()
	{
		return Settings;
	}

	public void SendPlain(string text)
	{
		Send(TextEncoding.GetBytes(text));
	}

	/// <summary>
	/// Sends the text between Settings.LineBegin and LineEnd.
	/// </summary>
	public void SendEncapsulated(string line)
	{
		Send([.. Settings.LineBegin, .. TextEncoding.GetBytes(line), .. Settings.LineEnd]);
	}

	/// <summary>
	/// Without an open connection nothing is sent. A failed write closes that connection, which is
	/// then opened again.
	/// </summary>
	private void Send(byte[] bytes)
	{
		Stream[] streams;
		lock (_streams)
		{
			streams = _streams.ToArray();
		}

		foreach (var stream in streams)
		{
			try
			{
				stream.Write(bytes);
			}
			catch
			{
				stream.Dispose();
			}
		}
	}

	public virtual void OnLineReceived(LineReceivedEventArgs e)
	{
		LineReceived?.Invoke(this, e);
	}

	public void OnConnectionStateChanged(ConnectionState newState)
	{
		var oldState = ConnectionState;
		ConnectionState = newState;

		ConnectionStateChanged?.Invoke(this, new ConnectionStateChangedEventArgs(newState, oldState));
	}

	public void OnPropertyChanged([CallerMemberName] string propertyName = null)
	{
		PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
	}

	private void SetState(ConnectionState state, CancellationToken token)
	{
		lock (_stateLock)
		{
			if (!token.IsCancellationRequested && ConnectionState != state)
			{
				OnConnectionStateChanged(state);
			}
		}
	}

	private async Task RunAsync(CancellationToken token)
	{
		while (!token.IsCancellationRequested)
		{
			var settings = Settings;
			try
			{
				switch (settings.Type)
				{
					case CommunicationTypes.TcpServer:
						await ListenAsync(settings, token);
						break;
					case CommunicationTypes.SerialPort:
						var port = new SerialPort(settings.SerialPort.PortName, settings.SerialPort.BaudRate);
						using (port)
						{
							port.Open();
							await ReadAsync(port, port.BaseStream, settings, token);
						}
						break;
					default:
						var client = new TcpClient();
						using (client)
						{
							await client.ConnectAsync(settings.TcpClient.RemoteHost, settings.TcpClient.RemotePort, token);
							await ReadAsync(client, client.GetStream(), settings, token);
						}
						break;
				}
			}
			catch
			{
				// refused or lost: tried again below
			}

			SetState(ConnectionState.Connecting, token);
			try
			{
				await Task.Delay(ReconnectDelay, token);
			}
			catch (OperationCanceledException)
			{
			}
		}
	}

	private async Task ListenAsync(CommunicationSettings settings, CancellationToken token)
	{
		var listener = new TcpListener(IPAddress.Any, settings.TcpServer.LocalPort);
		listener.Start();
		try
		{
			while (true)
			{
				var client = await listener.AcceptTcpClientAsync(token);
				_ = ReadAsync(client, client.GetStream(), settings, token);
			}
		}
		finally
		{
			listener.Stop();
		}
	}

	/// <summary>
	/// Reads one connection until it ends or Disconnect closes it.
	/// </summary>
	private async Task ReadAsync(IDisposable owner, Stream stream, CommunicationSettings settings, CancellationToken token)
	{
		using var registration = token.Register(owner.Dispose);
		lock (_streams)
		{
			_streams.Add(stream);
		}
		SetState(ConnectionState.Connected, token);

		try
		{
			var line = new List<byte>();
			var buffer = new byte[4096];
			var begin = settings.LineBegin;
			var end = settings.LineEnd;
			var inLine = begin.Count == 0;
			int count;

			while ((count = await stream.ReadAsync(buffer, token)) > 0)
			{
				for (var i = 0; i < count; i++)
				{
					line.Add(buffer[i]);

					if (!inLine)
					{
						// bytes before the line begin are dropped
						if (EndsWith(line, begin))
						{
							line.Clear();
							inLine = true;
						}
						else if (line.Count >= begin.Count)
						{
							line.RemoveAt(0);
						}
					}
					else if (end.Count > 0 && EndsWith(line, end))
					{
						RaiseLine(line, line.Count - end.Count);
						inLine = begin.Count == 0;
					}
				}

				if (end.Count == 0 && inLine && line.Count > 0)
				{
					RaiseLine(line, line.Count);
				}
			}
		}
		catch
		{
			// lost or closed
		}
		finally
		{
			owner.Dispose();

			bool noneLeft;
			lock (_streams)
			{
				_streams.Remove(stream);
				noneLeft = _streams.Count == 0;
			}

			if (noneLeft)
			{
				SetState(ConnectionState.Connecting, token);
			}
		}
	}

	private void RaiseLine(List<byte> line, int length)
	{
		var text = TextEncoding.GetString(line.ToArray(), 0, length);
		line.Clear();

		try
		{
			OnLineReceived(new LineReceivedEventArgs(text));
		}
		catch (Exception ex)
		{
			// a failing receiver does not close the connection
			Logging.Logging.Default?.Log(ex, "Line received: " + text);
		}
	}

	private static bool EndsWith(List<byte> bytes, List<byte> ending)
	{
		if (ending.Count == 0 || bytes.Count < ending.Count)
		{
			return false;
		}

		for (var i = 0; i < ending.Count; i++)
		{
			if (bytes[bytes.Count - ending.Count + i] != ending[i])
			{
				return false;
			}
		}

		return true;
	}
}
