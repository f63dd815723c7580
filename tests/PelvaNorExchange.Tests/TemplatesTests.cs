using System.Dynamic;
using Newtonsoft.Json;
using PelvaNorExchange.Displayboards;
using PelvaNorExchange.Displayboards.AlgeTiming;
using PelvaNorExchange.Displayboards.Fds;
using PelvaNorExchange.Templates;
using PelvaNorExchange.Templates.PelvaNorLists;
using PelvaNorExchange.Templates.Variables;
using Xunit;

namespace PelvaNorExchange.Tests;

/// <summary>
/// The template parser's placeholders, and the program's Scriban context (evdaro.Scripting's libraries under the
/// names its templates call) rendering the boards' templates with their values and the globals.
/// </summary>
public class TemplatesTests
{
	[Theory]
	// a field inside a Scriban expression, as the boards' default passing lines have it
	[InlineData("{{ \"{Bib}\" | TrimPad 4 }}{{ \"{Nation}\" }}", "{{ \"5\" | TrimPad 4 }}{{ \"GER\" }}")]
	[InlineData("{bib}-{NATION}", "5-GER")]
	// Scriban's braces, a number and an unknown field stay as written
	[InlineData("{{ Bib }}{{x}} {1} {Unknown 4 Right}", "{{ Bib }}{{x}} {1} {Unknown 4 Right}")]
	public void ParserFillsPlaceholdersAndLeavesScribanAlone(string template, string expected)
	{
		var parser = new PelvaNorTemplateParser();
		parser.SetPlaceholder("Bib", 5);
		parser.SetPlaceholder("Nation", "GER");

		Assert.Equal(expected, parser.ParseTemplateAndProcessMatch(template));
	}

	public static TheoryData<string, string> BoardTemplates()
	{
		var fds = new FdsMledDisplayboardSettings();
		var alge = new AlgeDlineDisplayboardSettings();
		return new()
		{
			// the default lines of the runtime, countdown, text, lap counter and clock modes
			{ fds.RuntimeTemplate.Lines[0].Template.ScriptText, " 1:02:05" },
			{ fds.CountdownTemplate.Lines[0].Template.ScriptText, "    1:05" },
			{ fds.TextTemplate.Lines[1].Template.ScriptText, "    14:05:30    " },
			{ fds.LapCounterTemplate.Lines[0].Template.ScriptText, " 3   10 " },
			{ alge.ClockTemplate.Lines[0].TimeTemplate.ScriptText, "14:05:30    " },
			{ alge.RuntimeTemplate.Lines[0].TimeTemplate.ScriptText, " 1:02:05    " },
			// the other names evdaro.Scripting's libraries sit under
			{ "{{ dline.CreateProtocol \"A\" \"7\" \"1\" \"\" }}{{ mled.StartColor \"Red\" }}", "A 1  7            \r\u001BC1" },
			{ "{{ hl980.CreateProtocol \"1\" }}{{ microtab.CreateAlphaStringProtocol \"C\" 5 \"L\" }}", "\u0002141\n\u0002A305L\u0003" },
			{ "{{ micrograph.CreateGraphStringProtocol 1 2 \"X\" \"ArialRounded16\" \"Left\" }}{{ regex.replace \"a1\" `\\d` \"x\" }}", "\u0002G00100216LX\u0003ax" },
		};
	}

	/// <summary>
	/// Displayboard.UpdateScriptingContext puts the board's values in under these names; it reads
	/// the globals through Application.Current, so here they are put in by hand.
	/// </summary>
	[Theory]
	[MemberData(nameof(BoardTemplates))]
	public void ContextRendersTheBoardsTemplates(string template, string expected)
	{
		var context = new ScribanContext();
		context.Add(TemplatePlaceholders.ClockDateTimeNow, new DateTime(2024, 5, 1, 14, 5, 30));
		context.Add(TemplatePlaceholders.RuntimeTimeOfDay, TimeSpan.FromSeconds(3725.37));
		context.Add(TemplatePlaceholders.CountdownTimeOfDayStageOneValue, TimeSpan.FromSeconds(65.37));
		context.Add(TemplatePlaceholders.Text, new List<string> { "Hello" });
		context.Add(TemplatePlaceholders.LapCounterLaps, 3);
		context.Add(TemplatePlaceholders.LapCounterLapsForRun, 10);

		Assert.Equal(expected, context.GetTemplate(template).Render());
	}

	/// <summary>
	/// The globals go in by name as UpdateScriptingContext adds them: a variable's value, a list's
	/// and an HTTP request's response.
	/// </summary>
	[Fact]
	public void GlobalsRenderByTheirNames()
	{
		var context = new ScribanContext();
		var variable = new GlobalVariable { Key = "EventName", Value = "City Run" };
		context.Add(variable.Key, variable.Value);
		context.Add("Weather", new GlobalHttpRequestResponse { StatusCode = 200, Data = JsonConvert.DeserializeObject<ExpandoObject>("{\"temp\":21.5}") });
		context.Add("Finishers", new PelvaNorListResponse { StatusCode = 200, List = JsonConvert.DeserializeObject<ExpandoObject[]>("[{\"Name\":\"Ann\"},{\"Name\":\"Bea\"}]") });
		// a list whose request failed has no rows
		context.Add("Failed", new PelvaNorListResponse { StatusCode = 500 });

		var template = context.GetTemplate("{{ eventname }}|{{ Weather.Data.temp }}|{{ Finishers.First.Name }} of {{ Finishers.ListCount }}|{{ Failed.IsValid }} {{ Failed.ListCount }}");

		Assert.Equal("City Run|21.5|Ann of 2|false 0", template.Render());
	}
}
