using System.Net;
using System.Net.Sockets;
using evdaro.Communication.Display.Mled;
using PelvaNorExchange.Displayboards;
using PelvaNorExchange.Displayboards.AlgeTiming;
using PelvaNorExchange.Displayboards.Fds;
using PelvaNorExchange.Displayboards.Screens;
using PelvaNorExchange.Models;
using PelvaNorExchange.Templates;
using Xunit;

namespace PelvaNorExchange.Tests;

/// <summary>
/// The display boards as far as they run without WPF: the device connection a board holds, the
/// fields it asks the results service for, its parser's text for a passing's values and for the
/// clock, countdown and runtime, and the gap leader a passing brings.
/// </summary>
public class DisplayboardsTests : IDisposable
{
	private readonly TcpListener _device = new(IPAddress.Loopback, 0);

	public DisplayboardsTests() => _device.Start();

	public void Dispose() => _device.Stop();

	/// <summary>
	/// A board of the kind, its port at the device listener, with the default settings. The
	/// constructor compiles every template line against the board (ScribanScript.CompileScript runs
	/// Displayboard.UpdateScriptingContext, which reads the globals through Application.Current),
	/// so the board is built with no lines and gets the default templates after.
	/// </summary>
	private Displayboard Board(string kind)
	{
		var port = ((IPEndPoint)_device.LocalEndpoint).Port;
		switch (kind)
		{
			case "Fds":
				var fds = new FdsMledDisplayboard(null, new() { ClearTemplate = new(), ClockTemplate = new(), TextTemplate = new(), CountdownTemplate = new(), RuntimeTemplate = new(), PassingTemplate = new(), AnnouncementTemplate = new(), LapCounterTemplate = new(), Port = { TcpClient = { RemoteHost = "127.0.0.1", RemotePort = port } } });
				fds.Settings = new();
				return fds;
			case "Alge":
				var alge = new AlgeDlineDisplayboard(null, new() { ClearTemplate = new(), ClockTemplate = new(), TextTemplate = new(), CountdownTemplate = new(), RuntimeTemplate = new(), PassingTemplate = new(), AnnouncementTemplate = new(), LapCounterTemplate = new(), Port = { TcpClient = { RemoteHost = "127.0.0.1", RemotePort = port } } });
				alge.Settings = new();
				return alge;
			default:
				var settings = new ScreensDisplayboardSettings { Port = { TcpClient = { RemoteHost = "127.0.0.1", RemotePort = port } } };
				foreach (var template in new ScreensDisplayboardBaseTemplate[] { settings.TextTemplate, settings.RuntimeTemplate, settings.CountdownTemplate, settings.PassingTemplate, settings.AnnouncementTemplate, settings.ScrollingPassingsTemplate, settings.ScrollingPassingsPassingTemplate, settings.LapCounterTemplate })
					template.Properties.Clear();
				var screens = new ScreensDisplayboard(null, settings);
				screens.Settings = new();
				return screens;
		}
	}

	/// <summary>
	/// The board connects to its device when built and lets go on Dispose, which
	/// Displayboards.RemoveBoard calls.
	/// </summary>
	[Theory]
	[InlineData("Fds")]
	[InlineData("Alge")]
	[InlineData("Screens")]
	public async Task ABoardHoldsItsDeviceConnectionUntilDisposed(string kind)
	{
		var board = Board(kind);
		using var device = await _device.AcceptTcpClientAsync().WaitAsync(TimeSpan.FromSeconds(5));

		board.Dispose();

		Assert.Equal(0, await device.GetStream().ReadAsync(new byte[1]).AsTask().WaitAsync(TimeSpan.FromSeconds(5)));
	}

	/// <summary>
	/// As PelvaNor.RefreshTemplateFieldsInUse gathers them for the passings' fields query.
	/// </summary>
	private static List<string> Fields(Displayboard board)
	{
		var fields = new List<string> { "bib" };
		board.AddTemplateFields(fields);
		board.Dispose();
		return PelvaNorTemplateParser.RemoveEmptyOrDuplicate(fields);
	}

	[Fact]
	public void BoardsAskForTheFieldsTheirTemplatesName()
	{
		var fds = Board("Fds");
		fds.BaseSettings.PelvaNorStartFieldName = "Start";
		fds.BaseSettings.PelvaNorGapLeaderRuntimeField = "{LeaderTime}";
		Assert.Equal(["bib", "Nation", "RuntimeDisplayboard", "RankDisplayboard", "Start", "LeaderTime"], Fields(fds));

		var alge = (AlgeDlineDisplayboard)Board("Alge");
		alge.Settings.PassingTemplate.Lines[0].RankTemplate.ScriptText = "{RankDisplayboard 2 Right}";
		// a field that only the lap counter names
		alge.Settings.LapCounterTemplate.Lines[0].TimeTemplate.ScriptText = "{Club}";
		Assert.Equal(["bib", "RankDisplayboard", "RuntimeDisplayboard", "Club"], Fields(alge));

		Assert.Equal(["bib", "RuntimeDisplayboard", "LastName", "Nation.Alpha2", "RR12Rank"], Fields(Board("Screens")));
	}

	public static TheoryData<string, string, string> ParsedPlaceholders => new()
	{
		// FDS: the clock blinks its colon, a runtime as a running time; width, alignment, colour, format
		{ "Fds", "{Clock}|{Countdown}", "14:05|1:05" },
		{ "Fds", "{Runtime 10 Right}|{Runtime:HH:Mm:ss.kk}", "   1:02:05|1:02:05.37" },
		{ "Fds", "{FDSColor red}{Bib 3 Right Yellow}", FdsMledLine.StartColor(MledColor.Red) + FdsMledLine.StartColor(MledColor.Yellow) + "  5" },
		// ALGE: the clock's and the times' D-line codes; a mask fills the 12-wide time field
		{ "Alge", "{Clock}|{Countdown}", "hh.;014.;1| 1:05.37.;1" },
		{ "Alge", "{Bib 3 Right}|{Runtime:hh\\:mm}", "  5|01:02       " },
		// Screens: a 24-hour clock, runtime in hundredths, trim attributes, colour
		{ "Screens", "{Clock}|{Runtime}|{Bib 3 RTrim}|{Rgb red}", "14:05|1:02:05.37|  5|" + FdsMledLine.StartColor(MledColor.Red) },
	};

	/// <summary>
	/// The first half of a board's line: its parser fills in the values the board's send methods
	/// set (Displayboard.UpdateScriptingContext and SendPassings, both WPF-bound).
	/// </summary>
	[Theory]
	[MemberData(nameof(ParsedPlaceholders))]
	public void BoardParsersWriteTimesAndPassingValues(string kind, string template, string expected)
	{
		PelvaNorTemplateParser parser = kind switch
		{
			"Fds" => new FdsMledDisplayboardTemplateParser(),
			"Alge" => new AlgeDlineDisplayboardTemplateParser(),
			_ => new ScreensDisplayboardTemplateParser(),
		};
		var clock = new DateTime(2024, 5, 1, 14, 5, 30);
		parser.SetPlaceholder(TemplatePlaceholders.Clock, new Clock { Value = clock, Now = clock });
		parser.SetPlaceholder(TemplatePlaceholders.Countdown, new Countdown { Value = TimeSpan.FromSeconds(65.37) });
		parser.SetPlaceholder(TemplatePlaceholders.Runtime, new Runtime { Value = TimeSpan.FromSeconds(3725.37) });
		parser.SetPlaceholder(TemplatePlaceholders.PassingsBib, 5);

		Assert.Equal(expected, parser.ParseTemplateAndProcessMatch(template));
	}

	[Fact]
	public void APassingBringsTheGapLeaderTimesFromItsFields()
	{
		var board = Board("Fds");
		var settings = board.BaseSettings;
		settings.Mode = DisplayboardModes.Clock;
		settings.TakeLeaderTimeFromPelvaNorField = true;
		settings.PelvaNorGapLeaderRuntimeField = "{LeaderRuntime}";
		settings.PelvaNorGapLeaderTimeOfDayField = "{LeaderClock}";
		var passing = new PelvaNorPassing { _bib = 5, TimingPointName = "Finish" };
		passing.AddField("LeaderRuntime", "0:01:05.3");
		passing.AddField("LeaderClock", "2024-05-01 10:15:30");

		board.AddPassing(passing);
		Assert.Equal((TimeSpan.FromSeconds(65.3), new DateTime(2024, 5, 1, 10, 15, 30)), (settings.GapLeaderRuntime, settings.GapLeaderTimeOfDay));

		// a passing without those fields clears them
		board.AddPassing(new PelvaNorPassing { _bib = 6, TimingPointName = "Finish" });
		Assert.Null(settings.GapLeaderRuntime);
		Assert.Null(settings.GapLeaderTimeOfDay);
		board.Dispose();
	}
}
