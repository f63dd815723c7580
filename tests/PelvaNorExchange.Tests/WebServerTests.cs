/*
 * Drives the Webserver's three events end to end. They are raised by HTTP posts to a running local
 * server, and by SignalR messages that an in-process hub pushes through RemoteRedirectSignalR.
 * Each test subscribes to the events, sends traffic, and checks the kind, order and fields of what
 * was raised, including whether the source is Local or Remote. Malformed posts must answer 500 and
 * raise nothing, and a disabled server must start and stop without trouble.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;
using evdaro.PelvaNor.WebServer;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.SignalR;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace PelvaNorExchange.Tests;

/// <summary>
/// The local web server (on the GenHTTP stand-in) and the remote redirect, both raising the
/// Webserver's events. One collection: Webserver.Instance is a single static.
/// </summary>
[Collection("Webserver")]
public class WebServerTests
{
	/// <summary>
	/// The Values entries ID, BIB and LASTNAME become CompetitorId, Bib and Lastname. BIB is sent
	/// as the string "12" and is expected back as the number 12.
	/// </summary>
	private const string ParticipantJson = """{"EventID":"1","WebHookID":1,"TimeStamp":"2024-05-18T10:00:00+02:00","Values":{"ID":"7","BIB":"12","LASTNAME":"Muster"}}""";

	/// <summary>
	/// Binding to port 0 makes the system pick a free loopback port; the listener is stopped again
	/// so the Webserver can bind that number.
	/// </summary>
	internal static ushort FreeLoopbackPort()
	{
		var listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		var port = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		return (ushort)port;
	}

	/// <summary>
	/// Starts a Webserver on a free port and hands the callback a client based at /api/pelvanor/.
	/// The trailing slash makes relative paths such as "time" resolve under it. Stop runs in
	/// finally, so a failed assertion still frees the port.
	/// </summary>
	private static async Task<T> WithRunningWebserver<T>(Func<Webserver, HttpClient, Task<T>> run)
	{
		var webserver = new Webserver(new WebserverSettings { LocalPortNr = FreeLoopbackPort() });
		webserver.Start();
		try
		{
			using var http = new HttpClient { BaseAddress = new Uri($"http://127.0.0.1:{webserver.Settings.LocalPortNr}/api/pelvanor/") };
			return await run(webserver, http);
		}
		finally
		{
			webserver.Stop();
		}
	}

	[Fact]
	public async Task PostedParticipantsAndExporterLinesRaiseTheirEvents()
	{
		// The helper needs a result type, so this test returns null as object.
		await WithRunningWebserver<object>(async (webserver, http) =>
		{
			var events = new List<WebServerEventArgs>();
			webserver.NewCompetitorReceived += (s, e) => events.Add(e);
			webserver.UpdateCompetitorReceived += (s, e) => events.Add(e);
			webserver.NewRawDataReceived += (s, e) => events.Add(e);

			// GET time answers 200, and an accepted participant post answers 204 with no body.
			Assert.Equal(HttpStatusCode.OK, (await http.GetAsync("time")).StatusCode);
			Assert.Equal(HttpStatusCode.NoContent, (await http.PostAsync("newparticipant", new StringContent(ParticipantJson, Encoding.UTF8, "application/json"))).StatusCode);
			await http.PostAsync("updateparticipant", new StringContent(ParticipantJson.Replace("Muster", "Meier"), Encoding.UTF8, "application/json"));
			// The exporter line is event 3, timing point Finish, bib 12 and time 3725.12,
			// separated by semicolons.
			await http.PostAsync("exporter", new StringContent("3;Finish;12;3725.12"));

			// Each post is awaited before the next is sent, so the events are expected in send
			// order.
			Assert.Collection(events,
				e => Assert.True(e is NewCompetitorEventArgs { CompetitorId: "7", Bib: 12, Lastname: "Muster", Source: WebServerEventArgs.WebHookSources.Local }),
				e => Assert.True(e is UpdateCompetitorEventArgs { CompetitorId: "7", Bib: 12, Lastname: "Meier" }),
				e =>
				{
					var raw = Assert.IsType<NewRawDataEventArgs>(e);
					Assert.Equal((3, "Finish", 12, 3725.12m), (raw.EventId, raw.TimingPoint, raw.Bib, raw.Time.Value));
				});
			return null;
		});
	}

	[Fact]
	public void ADisabledWebserverStopsWithoutHavingStarted()
	{
		// With Enabled false, Start then Stop must complete without throwing.
		var webserver = new Webserver(new WebserverSettings { Enabled = false });
		webserver.Start();
		webserver.Stop();
	}

	/// <summary>
	/// One case has a bib that is not a number; the other has a participant without ID, LASTNAME or
	/// the other webhook fields.
	/// </summary>
	[Theory]
	[InlineData("exporter", "3;Finish;twelve;3725.12")]
	[InlineData("newparticipant", """{"EventID":"1","Values":{"BIB":"12"}}""")]
	public async Task AMalformedPostRaisesNothing(string path, string body)
	{
		var (status, raised) = await WithRunningWebserver(async (webserver, http) =>
		{
			var raised = 0;
			webserver.NewCompetitorReceived += (s, e) => raised++;
			webserver.UpdateCompetitorReceived += (s, e) => raised++;
			webserver.NewRawDataReceived += (s, e) => raised++;
			var response = await http.PostAsync(path, new StringContent(body, Encoding.UTF8, "application/json"));
			return (response.StatusCode, raised);
		});

		// Both cases answer 500, and none of the three events fires.
		Assert.Equal(HttpStatusCode.InternalServerError, status);
		Assert.Equal(0, raised);
	}

	/// <summary>
	/// When a client calls JoinGroup, it is added to the group named by the event id, and Joined
	/// completes so the test knows the subscription stands before it pushes.
	/// </summary>
	public class ExchangeHub : Hub
	{
		/// <summary>
		/// Static, so the test can await it without a hub instance. TrySetResult ignores later
		/// joins, and RunContinuationsAsynchronously keeps the awaiting test off the hub's thread.
		/// </summary>
		public static TaskCompletionSource<string> Joined = new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously);

		public async Task JoinGroup(string eventId)
		{
			await Groups.AddToGroupAsync(Context.ConnectionId, eventId);
			Joined.TrySetResult(eventId);
		}
	}

	[Fact]
	public async Task TheRemoteRedirectReRaisesWhatTheHubPushes()
	{
		var builder = WebApplication.CreateSlimBuilder();
		// Port 0 lets Kestrel choose; app.Urls then holds the real address that is passed to the
		// redirect as BaseUrl.
		builder.WebHost.UseUrls("http://127.0.0.1:0");
		builder.Services.AddSignalR();
		await using var app = builder.Build();
		app.MapHub<ExchangeHub>("/hubs/pelvanorexchange");
		await app.StartAsync();

		var webserver = new Webserver(new WebserverSettings());
		var events = new List<WebServerEventArgs>();
		var received = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);
		webserver.NewCompetitorReceived += (s, e) => events.Add(e);
		webserver.UpdateCompetitorReceived += (s, e) => events.Add(e);
		webserver.NewRawDataReceived += (s, e) =>
		{
			events.Add(e);
			received.TrySetResult();
		};

		// This Webserver is never started, so every event collected here can only come from the
		// redirect re-raising what the hub sends.
		var redirect = new RemoteRedirectSignalR(new RemoteRedirectSignalRSettings { BaseUrl = app.Urls.First() }, webserver);
		try
		{
			redirect.Connect("1");
			// SignalR delivers group messages only to connections already in the group, so the
			// test waits for the join before sending.
			Assert.Equal("1", await ExchangeHub.Joined.Task.WaitAsync(TimeSpan.FromSeconds(20)));

			var group = app.Services.GetRequiredService<IHubContext<ExchangeHub>>().Clients.Group("1");
			var participant = new { EventID = "1", WebHookID = 1, TimeStamp = DateTimeOffset.Now, Values = new Dictionary<string, object> { ["ID"] = "7", ["BIB"] = 12, ["LASTNAME"] = "Muster" } };
			await group.SendAsync("OnNewParticipant", participant);
			await group.SendAsync("OnUpdateParticipant", participant);
			await group.SendAsync("OnNewRawData", new { EventId = 1, Bib = 12, TimingPoint = "Finish", Time = 3725.12m });
			// Waits only for the raw data event, which is sent last; by then the two participant
			// events are expected to be in the list ahead of it.
			await received.Task.WaitAsync(TimeSpan.FromSeconds(20));

			Assert.Equal(evdaro.Communication.ConnectionState.Connected, redirect.ConnectionState);
			Assert.Collection(events,
				e => Assert.True(e is NewCompetitorEventArgs { CompetitorId: "7", Bib: 12, Lastname: "Muster", Source: WebServerEventArgs.WebHookSources.Remote }),
				e => Assert.True(e is UpdateCompetitorEventArgs { CompetitorId: "7", Bib: 12, Source: WebServerEventArgs.WebHookSources.Remote }),
				e =>
				{
					var raw = Assert.IsType<NewRawDataEventArgs>(e);
					Assert.Equal((1, "Finish", 12, 3725.12m), (raw.EventId, raw.TimingPoint, raw.Bib, raw.Time.Value));
				});
		}
		finally
		{
			// Disconnects the redirect before the host stops, even if an assertion failed.
			redirect.Disconnect();
			await app.StopAsync();
		}
	}
}
