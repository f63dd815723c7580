/*
 * Drives PelvaNorClient, and the EventsClient and EventClient it hands out, over HTTP against the
 * ResultsServer program running in-process. The tests cover sign-in, reading events, contests,
 * lists, timing points and fields, writing times and fields, exporter control, login errors,
 * linked accounts and a changed port. xUnit builds one Server for the whole class and disposes it
 * after the last test. All tests therefore share one server and whatever data earlier tests wrote.
 * Each test takes a fresh client from Server.Client for event 101.
 */
using System.Net;
using System.Net.Sockets;
using evdaro.Competition;
using evdaro.PelvaNor.WebServer;
using evdaro.PelvaNor.WebServer.Event;
using evdaro.PelvaNor.WebServer.Events;
using Microsoft.AspNetCore.Builder;
using PelvaNorExchange.Communication;
using Xunit;

namespace PelvaNorExchange.Tests;

/// <summary>
/// The results-service client of evdaro (EventsClient and EventClient as PelvaNorClient hands them
/// out) against the ResultsServer stand-in, which serves stubs/ResultsServer/example.json on a
/// free loopback port with the settings in local-server mode.
/// </summary>
public class EventClientTests : IClassFixture<EventClientTests.Server>
{
	public sealed class Server : IDisposable
	{
		/// <summary>
		/// The data file is read from the test output folder, so example.json must be copied there;
		/// port 0 lets Kestrel choose a free port.
		/// </summary>
		public WebApplication App { get; } = ResultsServer.Program.Start(Path.Combine(AppContext.BaseDirectory, "example.json"), 0);

		public int Port => new Uri(App.Urls.First()).Port;

		public void Dispose() => App.StopAsync().GetAwaiter().GetResult();

		/// <summary>
		/// The client as PelvaNor.cs makes it, from the program's own settings and config, set for the
		/// stand-in on this machine.
		/// </summary>
		public PelvaNorClient Client(string user = "demo", string password = "demo", int? linkedAccountId = null)
		{
			return new PelvaNorClient(new PelvaNorSettings { Username = user, Password = password },
				new PelvaNorConfig { EventId = "101", UsePelvaNorOnline = false, LocalWebServerHost = "127.0.0.1", LocalWebServerPort = Port, LinkedAccountId = linkedAccountId });
		}
	}

	private readonly Server _server;

	public EventClientTests(Server server)
	{
		_server = server;
	}

	[Fact]
	public async Task SignsInAndListsEventsNewestFirstWithUserInfo()
	{
		var events = await _server.Client().GetEventsClientAsync();

		Assert.Equal(new[] { "Autumn Trail", "City Run" }, (await events.GetEventsAsync()).Select(e => e.Name));
		Assert.Equal(1234, (await events.GetUserInfoAsync()).CustomerNumber);
	}

	[Fact]
	public async Task ReadsContestsListsTimingPointsAndParticipantFields()
	{
		// a config as the program saves it, with a global list (its Lists are the App's, not the config's)
		var pelvaNor = _server.Client();
		((PelvaNorConfig)pelvaNor.EventSettings).GlobalPelvaNorLists.Add(new Templates.PelvaNorLists.PelvaNorList { Name = "top", ListName = "Results|Overall" });
		var client = await pelvaNor.GetEventClientAsync();

		Assert.Equal(new int?[] { 1, 2 }, (await client.GetContestsAsync()).Select(c => c.Id));
		Assert.Equal("Results|Overall", Assert.Single(await client.GetListsAsync()).ApiName);
		Assert.Equal(new[] { "Start", "Finish" }, (await client.GetTimingPointsAsync()).Select(t => t.Name));
		// Field names go in as "bib" and "LastName" but are read back as "lastname", so the test
		// expects lookup to ignore case; the filter must yield bibs 1 and 3 in that order.
		var fields = await client.GetFieldsAsync(new List<string> { "bib", "LastName" }, "bib=1 OR bib=3");
		Assert.Equal(new[] { "1 Berg", "3 Dunn" }, fields.Select(f => $"{f.Bib} {f.GetString("lastname", "")}"));
	}

	[Fact]
	public async Task AddedTimeReadsBackAsValidRawDataOfItsContest()
	{
		var client = await _server.Client().GetEventClientAsync();

		await client.AddTimeAsync("Finish", 2, Time.FromSeconds(3725.12m));
		await client.AddMarkerAsync("Finish", Time.FromSeconds(3726m));

		// Assert.Single requires that only bib 2's time comes back for contest 1 at Finish, so the
		// marker, which has no bib, must not be listed.
		var raw = Assert.Single(await client.GetRawDataAsync("Finish", 1));
		Assert.Equal((2, 3725.12m, true), (raw.Bib, raw.Time.Value, raw.IsValid));
	}

	[Fact]
	public async Task SetFieldReadsBack()
	{
		var client = await _server.Client().GetEventClientAsync();

		await client.SetFieldAsync(3, "Club", "East");

		Assert.Equal("East", Assert.Single(await client.GetFieldsAsync(new List<string> { "bib", "club" }, "bib=3")).GetString("club", ""));
	}

	[Fact]
	public async Task AFieldNotReadGivesTheDefaultTime()
	{
		var client = await _server.Client().GetEventClientAsync();
		var start = DateTimeOffset.Now;

		// "start" was not among the requested fields, so GetDateTimeOffset must return the given
		// default, not a parsed or zero time.
		Assert.Equal(start, Assert.Single(await client.GetFieldsAsync(new List<string> { "bib" }, "bib=1")).GetDateTimeOffset("start", start));
	}

	[Fact]
	public async Task StartsAndStopsAnExporter()
	{
		var client = await _server.Client().GetEventClientAsync();

		// Each call returns the exporters' state after the change. Assert.Single requires exactly
		// one entry, running after a start and paused after a stop.
		Assert.False(Assert.Single(await client.ControlExporterAsync(2, true)).IsPaused);
		Assert.True(Assert.Single(await client.ControlExporterAsync(2, false)).IsPaused);
	}

	[Fact]
	public async Task WrongLoginThrows()
	{
		// ThrowsAsync<Exception> matches that exact type only, so a derived exception would fail
		// here; the message must contain "Unauthorized".
		var error = await Assert.ThrowsAsync<Exception>(() => _server.Client(password: "wrong").GetEventClientAsync());
		Assert.Contains("Unauthorized", error.Message);
	}

	[Fact]
	public async Task LinkedAccountsAreListedAndSignInNeedsOneChosen()
	{
		var client = _server.Client("club", "club");

		// With no linked account chosen, sign-in fails with AccountIsLinkedException, which
		// carries the user's accounts.
		var error = await Assert.ThrowsAsync<AccountIsLinkedException>(() => client.GetEventClientAsync());
		Assert.Equal(new[] { "Club North", "Club South" }, error.Accounts.Select(a => a.Name));
		Assert.Equal(2, (await EventsClient.GetLinkedAccountsAsync(client.ClientSettings, client.EventSettings)).Count);

		client.EventSettings.LinkedAccountId = 2;
		Assert.Equal(2, (await (await client.GetEventClientAsync()).GetContestsAsync()).Count);
	}

	[Fact]
	public async Task ChangedPortToAnUnreachableServerIsNotServedByTheOldClient()
	{
		var client = _server.Client();
		await client.GetEventsClientAsync();
		await client.GetEventClientAsync();

		// The port comes from a listener stopped at once, so nothing is expected to answer there.
		var listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		client.EventSettings.LocalWebServerPort = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();

		// Both clients were made while the old port worked; these calls must dial the new port and
		// fail rather than reuse them.
		await Assert.ThrowsAsync<HttpRequestException>(() => client.GetEventsClientAsync());
		await Assert.ThrowsAsync<HttpRequestException>(() => client.GetEventClientAsync());
	}
}
