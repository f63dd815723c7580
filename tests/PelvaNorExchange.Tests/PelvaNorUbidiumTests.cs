/*
 * Tests the PelvanorUbidium timing against a gRPC timing device that the test hosts on loopback
 * over HTTP/2 with TLS. Connect builds the timing through ITiming.Create from settings that point
 * at the device's port, and records every connection state it reports. The device records the
 * first request of each stream, sends its passings and one status, and keeps the streams open
 * until Drop or cancellation. The tests check the mapping to bibs, channels and local times, the
 * stream requests, the states on connect and drop, and Reconnect.
 */
using System.Collections.Concurrent;
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using evdaro.Communication;
using evdaro.Communication.Timing;
using evdaro.Communication.Timing.Pelvanor;
using Google.Protobuf.WellKnownTypes;
using Grpc.Core;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Server.Kestrel.Core;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using PelvaNor.Ubidium;
using Xunit;
using Status = PelvaNor.Ubidium.Status;

namespace PelvaNorExchange.Tests
{
	public class PelvaNorUbidiumTests
	{
		// 2024-05-18 10:00:05.3456 UTC on a device two hours ahead: 12:00:05.346 to the millisecond
		static readonly PelvaNor.Ubidium.Time deviceTime = new() { Utc = new Timestamp { Seconds = 1716026405, Nanos = 345_600_000 }, Offset = 7200 };
		/// <summary>
		/// Seconds since local midnight: 12 × 3600 = 43200, plus 5.346, gives 43205.346, the value
		/// the passings' Timestamp is compared with.
		/// </summary>
		const decimal localSeconds = 12 * 3600 + 5.346m;

		[Fact]
		public async Task PassingsImpulsesAndStatusComeFromTheDeviceOnThePortTheSettingsGive()
		{
			var device = new Device
			{
				Passings =
				[
					new Passing { Time = deviceTime, Transponder = new Transponder { Id = "12" }, Passive = new PassivePassing() },
					new Passing { Time = deviceTime, Transponder = new Transponder { Id = "34" }, Active = new ActivePassing { Channel = 2, LoopId = 1 } },
					new Passing { Time = deviceTime, Transponder = new Transponder(), Marker = new MarkerPassing { Channel = 3, LoopId = 1 } },
				],
			};
			await using var app = await StartDeviceAsync(device);
			var timing = Connect(app, out var states);
			var passings = new ConcurrentQueue<PassingEventArgs>();
			var impulses = new ConcurrentQueue<ImpulseEventArgs>();
			var statuses = new ConcurrentQueue<Status>();
			timing.PassingReceived += (s, e) => passings.Enqueue(e);
			timing.ImpulseReceived += (s, e) => impulses.Enqueue(e);
			timing.UbidiumStatusReceived += (s, e) => statuses.Enqueue(e.Status);

			timing.Connect();
			// The marker passing must surface as an impulse, not as a passing, so two passings and
			// one impulse are awaited, plus the single status the device sends.
			await WaitUntil(() => passings.Count == 2 && impulses.Count == 1 && statuses.Count == 1);
			timing.Disconnect();

			// A passive passing gets channel "F", an active one channel and loop as "2.1", and the
			// marker becomes "M3.1"; all carry the local time to the millisecond.
			Assert.Equal([("12", "F", localSeconds), ("34", "2.1", localSeconds)], passings.Select(p => (p.Bib, p.Channel, p.Timestamp.Value)));
			Assert.Equal(("M3.1", localSeconds), (impulses.Single().Channel, impulses.Single().Timestamp.Value));
			// The passing stream must be opened from now, and the status stream with Continue set
			// and a push time of 10 s.
			Assert.Equal(CmdGetPassings.Types.StartReference.Now, device.PassingRequests.Single().Get.StartRef);
			Assert.Equal((true, 10L), (device.StatusRequests.Single().Get.Continue, device.StatusRequests.Single().Get.PushTime.Seconds));
			// Distinct keeps each state's first appearance in order, so repeats are allowed, but
			// the order must be Connecting, Connected, Disconnected.
			Assert.Equal([ConnectionState.Connecting, ConnectionState.Connected, ConnectionState.Disconnected], states.Distinct());
		}

		[Fact]
		public async Task ALostConnectionIsReportedAsDisconnected()
		{
			var device = new Device();
			await using var app = await StartDeviceAsync(device);
			var timing = Connect(app, out var states);

			timing.Connect();
			await WaitUntil(() => timing.ConnectionState == ConnectionState.Connected);
			// Completing Drop makes the device abort the passing stream's call, as a lost link
			// would.
			device.Drop.SetResult();
			await WaitUntil(() => timing.ConnectionState == ConnectionState.Disconnected);

			Assert.Equal(ConnectionState.Disconnected, states.Last());
		}

		[Fact]
		public async Task AReconnectKeepsTheNewConnection()
		{
			var device = new Device { Passings = [new Passing { Time = deviceTime, Transponder = new Transponder { Id = "12" }, Passive = new PassivePassing() }] };
			await using var app = await StartDeviceAsync(device);
			var timing = Connect(app, out _);
			var passings = new ConcurrentQueue<PassingEventArgs>();
			timing.PassingReceived += (s, e) => passings.Enqueue(e);

			timing.Connect();
			await WaitUntil(() => passings.Count == 1);
			timing.Reconnect();
			await WaitUntil(() => passings.Count == 2);
			// The pause gives the old connection time to close; a Disconnected state raised by it
			// would fail the check below.
			await Task.Delay(500);

			Assert.Equal(ConnectionState.Connected, timing.ConnectionState);
			timing.Disconnect();
		}

		static PelvanorUbidium Connect(WebApplication app, out ConcurrentQueue<ConnectionState> states)
		{
			var settings = new PelvanorUbidiumTimingSettings { Hostname = "127.0.0.1", Port = new Uri(app.Urls.Single()).Port };
			// Create picks the implementation from the timing types in the assembly of Timing; the
			// cast throws if these settings lead to another type.
			var timing = (PelvanorUbidium)ITiming.Create(settings, ITiming.GetAllTimingTypes(typeof(Timing).Assembly));
			// An out parameter cannot be captured by a lambda, so the handler captures the local
			// queue, the same object handed out as states.
			var queue = states = new ConcurrentQueue<ConnectionState>();
			timing.ConnectionStateChanged += (s, e) => queue.Enqueue(e.NewState);
			return timing;
		}

		/// <summary>
		/// Polls every 20 ms for at most 500 rounds, about 10 s, then asserts once more, so a
		/// timeout ends as a failed assertion, not a hang.
		/// </summary>
		static async Task WaitUntil(Func<bool> condition)
		{
			for (int i = 0; i < 500 && !condition(); i++)
				await Task.Delay(20);
			Assert.True(condition());
		}

		/// <summary>
		/// The timing device on loopback, with TLS on a self-signed certificate.
		/// </summary>
		static async Task<WebApplication> StartDeviceAsync(Device device)
		{
			using var key = RSA.Create(2048);
			using var certificate = new CertificateRequest("CN=localhost", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1).CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddDays(1));
			// The certificate goes through a PFX export and reload because on Windows TLS cannot
			// use the key of a certificate made only in memory.
			var pfx = X509CertificateLoader.LoadPkcs12(certificate.Export(X509ContentType.Pfx), null);

			var builder = WebApplication.CreateBuilder();
			builder.Logging.ClearProviders();
			builder.WebHost.ConfigureKestrel(kestrel => kestrel.Listen(IPAddress.Loopback, 0, listen =>
			{
				listen.Protocols = HttpProtocols.Http2;
				listen.UseHttps(pfx);
			}));
			builder.Services.AddGrpc();
			// Registering the instance makes gRPC serve every call with this one Device instead of
			// creating one per call. The test thus sees the recorded requests and can complete
			// Drop.
			builder.Services.AddSingleton(device);
			var app = builder.Build();
			app.MapGrpcService<Device>();
			await app.StartAsync();
			return app;
		}

		/// <summary>
		/// Answers each stream's first request with the device-id header, then sends its passings
		/// and one status; Drop aborts the passing stream's connection.
		/// </summary>
		class Device : TimingSystem.TimingSystemBase
		{
			public Passing[] Passings = [];
			public readonly ConcurrentQueue<PassingRequest> PassingRequests = new();
			public readonly ConcurrentQueue<StatusRequest> StatusRequests = new();
			public readonly TaskCompletionSource Drop = new(TaskCreationOptions.RunContinuationsAsynchronously);

			public override async Task OpenPassingStream(IAsyncStreamReader<PassingRequest> requests, IServerStreamWriter<PassingResponse> responses, ServerCallContext context)
			{
				await requests.MoveNext();
				PassingRequests.Enqueue(requests.Current);
				await context.WriteResponseHeadersAsync(new Metadata { { "device-id", "T-1" } });
				foreach (var passing in Passings)
					await responses.WriteAsync(new PassingResponse { Passing = passing });

				// Keeps the passing stream open until Drop completes; if the client cancels first,
				// WaitAsync throws and the call ends without the abort.
				await Drop.Task.WaitAsync(context.CancellationToken);
				context.GetHttpContext().Abort();
			}

			public override async Task OpenStatusStream(IAsyncStreamReader<StatusRequest> requests, IServerStreamWriter<StatusResponse> responses, ServerCallContext context)
			{
				await requests.MoveNext();
				StatusRequests.Enqueue(requests.Current);
				await context.WriteResponseHeadersAsync(new Metadata { { "device-id", "T-1" } });
				await responses.WriteAsync(new StatusResponse { Status = new Status() });
				await Task.Delay(Timeout.Infinite, context.CancellationToken);
			}
		}
	}
}
