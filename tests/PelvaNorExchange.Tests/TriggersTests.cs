using PelvaNorExchange.TriggeredActions;
using Xunit;

namespace PelvaNorExchange.Tests;

/// <summary>
/// A triggered action's rule hands its triggers' filter expressions to the participant query, whose
/// answer the trigger matching reads. Triggers (constructor) and ActionModel.Execute take
/// Application.Current, so queueing, matching and running the action happen only in the app.
/// </summary>
public class TriggersTests
{
	[Fact]
	public void ARuleRequestsTheFilterExpressionsOfItsTriggers()
	{
		var rule = new TriggeredActionEntity();
		rule.Triggers.Add(new NewCompetitorTriggerEntity { ContestId = 2, FilterExpression = "[Paid]=1" });
		rule.Triggers.Add(new NewRawDataTriggerEntity { ContestId = 1 });
		rule.Triggers.Add(new NewRawDataTriggerEntity { FilterExpression = "Club" });
		var fields = new List<string> { "bib" };

		rule.AddFilterExpressions(fields);

		Assert.Equal(new[] { "bib", "[Paid]=1", "Club" }, fields);
	}
}
