/*
 * Checks that the Communication class cuts received bytes into lines at the configured begin and
 * end bytes, raises LineReceived once per line, sends text with no framing and reports its
 * connection state. Exchange points the TCP-client settings at a listener on a free loopback port.
 * It writes the given chunks, waits for two lines and reads back what SendPlain wrote. A further
 * test runs the class as a TCP server built from the Config defaults.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;
using evdaro.Communication;
using Xunit;

namespace PelvaNorExchange.Tests;

/// <summary>
/// evdaro.Communication.Communication as a TCP client of a listener the test runs on loopback.
/// </summary>
public class CommunicationTests
{
	private static async Task<(List<string> Lines, string Sent)> Exchange(List<byte> lineBegin, List<byte> lineEnd, params string[] chunks)
	{
		var listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		var settings = new CommunicationSettings { LineBegin = lineBegin, LineEnd = lineEnd };
		settings.TcpClient.RemoteHost = "127.0.0.1";
		settings.TcpClient.RemotePort = ((IPEndPoint)listener.LocalEndpoint).Port;

		var communication = new evdaro.Communication.Communication(settings);
		var lines = new List<string>();
		// Continuations run asynchronously, so the test does not resume on the thread that raises
		// LineReceived while that handler is still running.
		var done = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);
		communication.LineReceived += (s, e) =>
		{
			lines.Add(e.Line);
			if (lines.Count == 2)
			{
				done.TrySetResult();
			}
		};

		try
		{
			communication.Connect();
			using var client = await listener.AcceptTcpClientAsync().WaitAsync(TimeSpan.FromSeconds(10));
			var stream = client.GetStream();
			foreach (var chunk in chunks)
			{
				await stream.WriteAsync(Encoding.Latin1.GetBytes(chunk));
				await Task.Delay(50);
			}
			await done.Task.WaitAsync(TimeSpan.FromSeconds(10));
			Assert.Equal(ConnectionState.Connected, communication.ConnectionState);

			communication.SendPlain("5;Bib;\u00e9");
			var buffer = new byte[16];
			var count = await stream.ReadAsync(buffer).AsTask().WaitAsync(TimeSpan.FromSeconds(10));
			return (lines, Encoding.Latin1.GetString(buffer, 0, count));
		}
		finally
		{
			communication.Disconnect();
			listener.Stop();
			Assert.Equal(ConnectionState.Disconnected, communication.ConnectionState);
		}
	}

	[Fact]
	public async Task FramedLinesArriveAsLineReceivedAndPlainTextIsSent()
	{
		// Vola framing: STX ... LF; what comes before STX is dropped
		var (lines, sent) = await Exchange([2], [10], "noise\u0002E\u0001Finish;12\n\u0002M\u0001", "Start;3\n");

		Assert.Equal(["E\u0001Finish;12", "M\u0001Start;3"], lines);
		Assert.Equal("5;Bib;\u00e9", sent);
	}

	[Fact]
	public async Task LinesEndAtTheConfiguredEnd()
	{
		// OptiXml: no begin, CR end
		var (lines, _) = await Exchange([], [13], "<a/>\r<b/>\r");

		Assert.Equal(["<a/>", "<b/>"], lines);
	}

	[Fact]
	public async Task SettingsReachedThroughGetSettingsTakeEffectOnReconnect()
	{
		// the exporter receiver's settings as the config gives them (a TCP server), on a free port
		var receiver = new evdaro.Communication.Communication(new Config().ExporterReceiver);
		var settings = (CommunicationSettings)receiver.GetSettings();
		// The port is changed again before Reconnect. The client dials only the second port, so
		// the line arrives only if the receiver rebuilt its listener from the object GetSettings
		// returned.
		settings.TcpServer.LocalPort = WebServerTests.FreeLoopbackPort();
		var line = new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously);
		receiver.LineReceived += (s, e) => line.TrySetResult(e.Line);
		receiver.Connect();

		try
		{
			// as AddElement's Settings entry edits it, then Reconnect
			settings.TcpServer.LocalPort = WebServerTests.FreeLoopbackPort();
			receiver.Reconnect();

			using var client = await ConnectWhenListening(settings.TcpServer.LocalPort);
			await client.GetStream().WriteAsync(Encoding.Latin1.GetBytes("Finish;12;3725.12\n"));

			Assert.Equal("Finish;12;3725.12", await line.Task.WaitAsync(TimeSpan.FromSeconds(10)));
		}
		finally
		{
			receiver.Disconnect();
		}
	}

	/// <summary>
	/// Retries every 100 ms: the filter catches the first 50 failures, so the 51st SocketException,
	/// after about 5 s, reaches the caller; each failed client is disposed first.
	/// </summary>
	private static async Task<TcpClient> ConnectWhenListening(int port)
	{
		for (var tries = 0; ; tries++)
		{
			var client = new TcpClient();
			try
			{
				await client.ConnectAsync(IPAddress.Loopback, port);
				return client;
			}
			catch (SocketException) when (tries < 50)
			{
				client.Dispose();
				await Task.Delay(100);
			}
		}
	}

	[Fact]
	public void SendPlainWithoutAConnectionSendsNothing()
	{
		new evdaro.Communication.Communication(new CommunicationSettings()).SendPlain("text");
	}
}
