/*
 * Checks, against the shared results-server fixture and on hand-built exporters, when the program
 * counts an exporter as feeding its own receiver and how one exporter line becomes a passing. The
 * first test ties together the server's exporter, a fresh Config's receiver and a parsed line. The
 * theories then vary the line text and the exporter's type, destination and data one at a time.
 */
using evdaro.Communication;
using evdaro.PelvaNor.WebServer;
using evdaro.PelvaNor.WebServer.Event;
using PelvaNorExchange.Communication;
using Xunit;

namespace PelvaNorExchange.Tests;

/// <summary>
/// The connection's TCP exporter way in: the server's exporter the program counts as its own, the
/// receiver's port, and an exporter line read as a passing, with the field order both rest on.
/// ExporterReceiver and PelvaNor themselves read Application.Current.
/// </summary>
public class ConnectionTests : IClassFixture<EventClientTests.Server>
{
	/// <summary>
	/// The TCP way in reads timing point, bib and time in that order, so swapping the first two
	/// makes an exporter not own, as the second TCP case shows.
	/// </summary>
	private const string TcpData = "[RD_TimingPoint] & \";\" & [BIB] & \";\" & [RD_Time]";
	/// <summary>
	/// The HTTP layout is the TCP one with Event.ID in front; dropping Event.ID or adding
	/// Contest.ID before it fails the HTTP cases.
	/// </summary>
	private const string HttpData = "[Event.ID] & \";\" & " + TcpData;
	private const string HttpDestination = "http://127.0.0.1:8181/api/pelvanor/exporter";

	private readonly EventClientTests.Server _server;

	public ConnectionTests(EventClientTests.Server server)
	{
		_server = server;
	}

	[Fact]
	public async Task TheServersTcpExporterIsOwnTargetsTheReceiverAndItsLineIsAPassing()
	{
		var client = await _server.Client().GetEventClientAsync();

		// Assert.Single also requires the server to have exactly one exporter.
		var exporter = Assert.Single(await client.GetExportersAndStatusAsync()).Exporter;
		var receiver = new Config().ExporterReceiver;
		var passing = ExporterPassing.CreateFromExporterLine("Finish;12;3725.12\r\n");

		Assert.True(exporter.IsLocalTcpExporter);
		Assert.Equal(CommunicationTypes.TcpServer, receiver.Type);
		// Only the port suffix is compared, so the host part of Destination is not checked here.
		Assert.EndsWith(":" + receiver.TcpServer.LocalPort, exporter.Destination);
		Assert.Equal(("Finish", 12), (passing.TimingPointName, passing.Bib));
	}

	[Theory]
	[InlineData("12;Finish;3725.12", null, 0)]
	[InlineData("3;Finish;12;3725.12", null, 0)]
	[InlineData("Finish", null, 0)]
	[InlineData("Finish; ;3725.12", null, 0)]
	[InlineData("3;12;3725.12", "3", 12)]
	public void OnlyTimingPointThenBibReadsAsAPassing(string line, string timingPoint, int bib)
	{
		// a numeric timing point still parses; ExporterReceiver.OnLineReceived then warns once
		var passing = ExporterPassing.CreateFromExporterLine(line);

		// A null result collapses to (null, 0), which is why every row that is not a passing
		// expects bib 0.
		Assert.Equal((timingPoint, bib), (passing?.TimingPointName, passing?.Bib ?? 0));
	}

	[Theory]
	[InlineData("TCP", "127.0.0.1:3611", TcpData, true)]
	[InlineData("TCP", "127.0.0.1:3611", "[BIB] & \";\" & [RD_TimingPoint] & \";\" & [RD_Time]", false)]
	[InlineData("TCP", "127.0.0.1:3611", HttpData, false)]
	[InlineData("TCP", "127.0.0.1:3612", TcpData, false)]
	[InlineData("HTTP", HttpDestination, HttpData, true)]
	[InlineData("HTTP", HttpDestination, TcpData, false)]
	[InlineData("HTTP", HttpDestination, "[Contest.ID] & \";\" & " + HttpData, false)]
	public void AnExporterIsOwnOnlyWithTheFieldOrderItsWayInReads(string type, string destination, string data, bool own)
	{
		var exporter = new ExporterModel { DestinationType = type, Destination = destination, Data = data };

		// Either check may claim the exporter; the 3612 row shows the same TCP data sent to
		// another port is not own.
		Assert.Equal(own, exporter.IsLocalTcpExporter || exporter.IsLocalHttpExporter);
	}
}
