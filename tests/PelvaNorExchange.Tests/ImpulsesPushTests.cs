using evdaro.Competition;
using evdaro.PelvaNor.WebServer;
using Xunit;

namespace PelvaNorExchange.Tests;

/// <summary>
/// An impulse pushed as a manual time to the results-server stand-in by the results-service client, the
/// bib's earlier time deleted, as ImpulsesPushMapping.SendImpulseAsync has it done. The mapping itself
/// (channel match, next-bib override, marker for bib 0, demo-mode offset) takes Application.Current in
/// its constructor and runs only in the app.
/// </summary>
public class ImpulsesPushTests : IClassFixture<EventClientTests.Server>
{
	private readonly EventClientTests.Server _server;

	public ImpulsesPushTests(EventClientTests.Server server)
	{
		_server = server;
	}

	[Fact]
	public async Task AManualTimeReplacesTheBibsEarlierTimeAtItsTimingPoint()
	{
		var client = await _server.Client().GetEventClientAsync();
		await client.AddManualTimeAsync("Finish", 1, Time.FromSeconds(100.5m));
		await client.AddManualTimeAsync("Finish", 2, Time.FromSeconds(100.5m));

		await client.DeleteTimeAsync("Finish", 1, Time.FromSeconds(100.5m));
		await client.AddManualTimeAsync("Finish", 1, Time.FromSeconds(101.25m));

		Assert.Equal(new[] { (2, 100.5m), (1, 101.25m) }, (await client.GetRawDataAsync("Finish", 1)).Select(r => (r.Bib, r.Time.Value)));
	}
}
