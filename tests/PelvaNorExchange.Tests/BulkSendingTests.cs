using evdaro.PelvaNor.WebServer;
using evdaro.PelvaNor.WebServer.Event;
using PelvaNorExchange.BulkSending;
using PelvaNorExchange.Templates;
using Xunit;

namespace PelvaNorExchange.Tests;

/// <summary>
/// A bulk HTTP template (HttpPostTemplate) against the results-server stand-in: the fields it requests,
/// its items with their check field, and the two-stage render ({field}, then Scriban) of what it sends.
/// RefreshAsync and HttpPostSendingItem.SendAsync take Application.Current, so the HTTP send and the
/// check field it sets on success run only in the app.
/// </summary>
public class BulkSendingTests : IClassFixture<EventClientTests.Server>
{
	private readonly EventClientTests.Server _server;

	public BulkSendingTests(EventClientTests.Server server)
	{
		_server = server;
	}

	private static string Render(HttpPostTemplate template, string text, Dictionary<string, object> fields)
	{
		return template.ScribanContext.GetTemplate(new PelvaNorTemplateParser().ParseTemplateAndProcessMatch(text, fields)).Render();
	}

	[Fact]
	public async Task ATemplatesItemsAreRenderedPerParticipantAndOneAlreadySentIsNotSentAgain()
	{
		var client = await _server.Client().GetEventClientAsync();
		// bib 1 was sent before: its check field is set, as a successful send sets it
		await client.SetFieldAsync(1, "Sent", "true");
		var template = new HttpPostTemplate { CheckField = "{Sent}", DisplayExpression = "Club" };
		template.UrlTemplate.ScriptText = "http://127.0.0.1/r/{bib}?club={{ \"{Club}\" | string.downcase }}";
		template.BodyTemplate.ScriptText = "{\"name\":\"{FirstName} {LastName}\"}";

		var fields = new List<string> { "bib" };
		template.AddTemplateFields(fields);
		Assert.Equal(new[] { "bib", "Club", "FirstName", "LastName", "Sent" }, fields.Distinct().Order(StringComparer.OrdinalIgnoreCase));
		var items = (await client.GetFieldsAsync(fields, "Contest=1")).Select(p => new HttpPostSendingItem(template, p)).ToList();

		Assert.Equal(new[] { (1, true, "North"), (2, false, "South") }, items.Select(i => (i.Bib, i.CheckFieldValue, i.DisplayExpressionValue)));
		Assert.Equal("http://127.0.0.1/r/2?club=south", Render(template, template.UrlTemplate.ScriptText, items[1].Fields));
		Assert.Equal("{\"name\":\"Ben Carr\"}", Render(template, template.BodyTemplate.ScriptText, items[1].Fields));

		// Send all leaves out the item whose check field is set (sending one needs the app)
		template.Items.Add(items[0]);
		await template.SendAllItems();
		Assert.Equal(SendingStates.None, items[0].State);
	}

	/// <summary>
	/// Every {field} is requested and replaced, whatever JSON or Scriban braces stand around it on its line.
	/// </summary>
	[Theory]
	[InlineData("{\"bib\":{bib},\"name\":\"{LastName}\"}", "bib LastName", "{\"bib\":3,\"name\":\"Dunn\"}")]
	[InlineData("{{ 1 + 1 }}/{LastName}", "LastName", "2/Dunn")]
	[InlineData("X-Name: {{ \"{LastName}\" | string.upcase }}", "LastName", "X-Name: DUNN")]
	public void EachFieldOfATemplateLineIsRequestedAndRendered(string text, string requested, string rendered)
	{
		var participant = new FieldModel();
		participant.AddField("bib", 3);
		participant.AddField("LastName", "Dunn");
		var template = new HttpPostTemplate();
		template.Headers.ScriptText = text;

		var fields = new List<string>();
		template.AddTemplateFields(fields);

		Assert.Equal(requested.Split(' '), fields.Where(f => f != null));
		Assert.Equal(rendered, Render(template, text, participant.Fields));
	}
}
