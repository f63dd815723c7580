using evdaro.Competition;
using evdaro.PelvaNor.WebServer;
using Xunit;

namespace PelvaNorExchange.Tests;

/// <summary>
/// An impulse pushed as a manual time to the results-server stand-in by the results-service client, the
/// bib's earlier time deleted, as ImpulsesPushMapping.SendImpulseAsync has it done, and a mapping's
/// channel match. The rest of the mapping (next-bib override, marker for bib 0, demo-mode offset) reads
/// Application.Current and runs only in the app.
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

	[Theory]
	[InlineData("10", "1", null, false)]
	[InlineData("1, 10", "10", null, true)]
	[InlineData("A/10", "1", "A", false)]
	[InlineData("A/1", "1", "A", true)]
	public void AMappingTakesOnlyTheChannelsItNames(string channels, string channel, string tag, bool matches)
	{
		// The mapping's constructor reads Application.Current, which Matches does not use.
		var mapping = (ImpulsesPush.ImpulsesPushMapping)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(typeof(ImpulsesPush.ImpulsesPushMapping));
		mapping.Settings = new ImpulsesPush.ImpulsesPushMappingSettings { Channels = channels };

		Assert.Equal(matches, mapping.Matches(new ImpulsesPush.Impulse { Channel = channel, Tag = tag }));
	}
}
