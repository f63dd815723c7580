using System.Dynamic;
using evdaro.Communication.Display.Alge;
using evdaro.Communication.Display.Mled;
using evdaro.Logging;
using evdaro.Scripting.Jint;
using evdaro.Scriban;
using evdaro.Scripting.Scriban;
using evdaro.Scripting.Scriban.Functions;
using Scriban.Parsing;
using Xunit;

namespace PelvaNorExchange.Tests;

/// <summary>
/// evdaro.Scripting's Jint and Scriban scripts, run as their hosts run them, with the function libraries
/// evdaro.Scripting registers.
/// </summary>
public class ScriptingTests
{
	private class RenderScript(string script) : ScribanRenderScript(new ScribanRenderScriptSettings(script))
	{
	}

	private class EvaluationScript<T>(string script, T defaultValue)
		: ScribanEvaluationScript<T>(new ScribanEvaluationScriptSettings<T>(script) { DefaultValue = defaultValue, ScriptMode = ScriptMode.ScriptOnly })
	{
	}

	private static string Render(string script, Action<ScribanScriptBase> setValues = null)
	{
		var render = new RenderScript(script);
		setValues?.Invoke(render);
		var result = render.ExecuteScript();
		Assert.True(render.ParsedSuccessful, render.ErrorMessage);
		return result;
	}

	[Fact]
	public void JintScriptRunsAGlobalFunctionThatWritesTheLog()
	{
		var file = Path.Combine(Path.GetTempPath(), $"jint-{Guid.NewGuid():N}.log");
		Logging.Default = new Logging(file);

		var script = new JintScript(new JintScriptSettings
		{
			Script = """
				function lapLine(bib, seconds) {
					log('lap for ' + bib);
					return gaz.CreateProtocol('A', String(bib), '1', gaz.ToTimeString(seconds, 'Tenths', false));
				}
				var version = 3;
				'ready';
				""",
		});
		script.StartScript();

		Assert.True(script.ParsedSuccessful, script.ErrorMessage);
		Assert.Equal("ready", script.ExecutionResult);
		Assert.Equal("A 1 12    1:05.3  \r", script.CallFunction("lapLine", 12, 65.3));
		Assert.Contains("[Info] lap for 12", File.ReadAllText(file));
		// A global that is not a function gives null, as a missing one does.
		Assert.Null(script.CallFunction("version"));
	}

	[Fact]
	public void AJintTimerWaitsForTheHostAndEndsWithTheScript()
	{
		var ticks = 0;
		var script = new JintScript(new JintScriptSettings
		{
			Script = """
				var busy = false;
				base.StartTimer(0, 100, function () {
					busy = true;
					tick();
					for (var i = 0; i < 100000; i++) {}
					busy = false;
				});
				function isBusy() { return busy; }
				""",
		});
		script.SetValue("tick", new Action(() => Interlocked.Increment(ref ticks)));
		script.StartScript();

		// The host's calls never run in the engine while a callback does.
		var sawBusy = false;
		Assert.True(SpinWait.SpinUntil(() => { sawBusy |= script.CallFunction("isBusy") is true; return ticks >= 5; }, 10000));
		Assert.False(sawBusy);

		// Stop ends the timer, and so does Reset after a new start.
		script.StopScript();
		var stopped = ticks;
		Thread.Sleep(300);
		Assert.Equal(stopped, ticks);

		script.StartScript();
		Assert.True(SpinWait.SpinUntil(() => ticks > stopped, 5000));
		script.Reset();
		var reset = ticks;
		Thread.Sleep(300);
		Assert.Equal(reset, ticks);
	}

	[Fact]
	public void AJintTimerGoesOnAfterAnErrorAndIsDestroyedQuietly()
	{
		var ticks = 0;
		var script = new JintScript(new JintScriptSettings
		{
			Script = "base.StartTimer(0, 100, function () { if (tick() == 1) throw new Error('first tick'); });",
		});
		script.SetValue("tick", new Func<int>(() => Interlocked.Increment(ref ticks)));
		script.StartScript();

		Assert.True(SpinWait.SpinUntil(() => ticks >= 3, 5000));
		((evdaro.Scripting.Jint.Functions.BaseFunctions.JsTimer)script.ExecutionResult).Destroy();
	}

	public static TheoryData<string, string> LibraryRenders => new()
	{
		// BaseFunctions, at the root: a running time in the results service's format.
		{ "{{ Runtime | FormatPelvaNor \"HH:Mm:ss\" | TrimPad 8 \"Right\" }}", "    2:05" },
		// gaz / dline: the GAZ time field is 12 wide, the fraction area padded by the count of 'k'.
		{ "[{{ Runtime | gaz.FormatPelvaNor \"HH:Mm:ss.k\" }}]", "[    2:05.3  ]" },
		{ "{{ dline.CreateProtocol \"A\" \"7\" \"1\" (Runtime | dline.FormatTime \"Hundredths\") }}", "A 1  7    2:05.37 \r" },
		// mled: a colour code, then the frame STX, line, brightness digit, text, LF.
		{ "{{ mled.CreateProtocol ((mled.StartColor \"Red\") + \"GO\") 2 \"Brightness50\" }}", "\u000222\u001BC1GO\n" },
		// hl980: the same frame with the intensity digit.
		{ "{{ hl980.CreateProtocol \"12.34\" }}", "\u000214" + "12.34\n" },
		// microtab / micrograph: row letter C is row 3.
		{ "{{ microtab.CreateAlphaStringProtocol \"C\" 5 \"LEADER\" }}", "\u0002A305LEADER\u0003" },
		{ "{{ micrograph.CreateGraphStringProtocol 10 2 \"1:05\" \"ArialRounded16\" \"Right\" }}", "\u0002G01000216R1:05\u0003" },
		// string: the Scriban names and the C# names both work.
		{ "{{ \"Łódź Zürich\" | string.remove_accents }}|{{ \"12\" | string.TrimPad 4 \"Center\" }}|", "Lodz Zurich| 12 |" },
		// timespan: a comma stands for the decimal point.
		{ "{{ timespan.ParseRuntime \"1:02:05,37\" | timespan.FormatRuntime \"Tenths\" }}", "1:02:05.3" },
		// datetime: a DateTime by its time of day; Add and Subtract take a DateTime or a TimeSpan.
		{ "{{ Start | Format \"dddd d MMMM\" \"de-DE\" }}", "Mittwoch 1 Mai" },
		{ "{{ datetime.FormatPelvaNor Start \"hh:mm:ss\" }}/{{ datetime.Subtract Start Start }}", "10:15:30/00:00:00" },
		{ "{{ datetime.Add Start Start | datetime.FormatPelvaNor \"hh:mm\" }}/{{ datetime.Subtract Start Runtime | datetime.FormatPelvaNor \"hh:mm:ss\" }}", "20:31/10:13:24" },
		// math: cut, not rounded.
		{ "{{ math.Trim 3.789 2 }}", "3.78" },
		// array: one-based position.
		{ "{{ (array.GetAtPosition Rows 2).Name }} of {{ array.Count Rows }}", "Bea of 2" },
	};

	[Theory]
	[MemberData(nameof(LibraryRenders))]
	public void RenderScriptUsesEachRegisteredLibrary(string script, string expected)
	{
		dynamic first = new ExpandoObject();
		first.Name = "Ann";
		dynamic second = new ExpandoObject();
		second.Name = "Bea";

		var result = Render(script, s =>
		{
			s.SetValue("Runtime", TimeSpan.FromSeconds(125.37));
			s.SetValue("Start", new DateTime(2024, 5, 1, 10, 15, 30));
			s.SetValue("Rows", new ExpandoObject[] { first, second });
		});

		Assert.Equal(expected, result);
	}

	[Fact]
	public void EvaluationScriptSeesTheLibrariesAndItsValues()
	{
		var script = new EvaluationScript<TimeSpan>("timespan.Add (timespan.ParseRuntime \"1:00\") Offset", TimeSpan.Zero);
		script.SetValue("Offset", TimeSpan.FromSeconds(5));
		// A template in the default mode, made meanwhile, leaves this one's mode alone.
		_ = new RenderScript("{{ 1 }}");

		script.OnScriptChanged();

		Assert.Equal("", script.ErrorMessage);
		Assert.Equal(TimeSpan.FromSeconds(65), script.ExecutionResult);
	}

	private class BoardContext() : ScribanContext(null)
	{
		protected override void AddFunctions()
		{
			AddFunction(typeof(BaseFunctions));
			AddFunction("AlgeGazDline", typeof(AlgeGazDlineFunctions));
		}
	}

	[Fact]
	public void ABoardsContextRendersEachTimeWithItsCurrentValues()
	{
		var context = new BoardContext();
		var template = context.GetTemplate("{{ Bib | TrimPad 3 \"Right\" }}{{ Runtime | algegazdline.format_pelva_nor \"HH:Mm:ss\" }}");

		context.Add("Bib", 7);
		context.Add("Runtime", TimeSpan.FromSeconds(65));
		Assert.Equal("  7    1:05    ", template.Render());

		context.Remove("Bib");
		Assert.Equal("       1:05    ", template.Render());

		Assert.True(context.GetTemplate("{{ Bib | }}").HasErrors);
		Assert.Contains(context.GetFunctionInformation(), f => f.ToString() == "AlgeGazDline.FormatTime(obj, precision, showLeadingZeros)");
	}

	/// <summary>
	/// Connects the board to a listener on loopback, sends as the board does, disconnects and
	/// gives all that arrived.
	/// </summary>
	private static string SendToBoard<TDisplay>(Func<int, TDisplay> create, Action<TDisplay> send) where TDisplay : evdaro.Communication.Communication
	{
		var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
		listener.Start();
		var display = create(((System.Net.IPEndPoint)listener.LocalEndpoint).Port);
		try
		{
			display.Connect();
			using var client = listener.AcceptTcpClient();
			SpinWait.SpinUntil(() => display.ConnectionState == evdaro.Communication.ConnectionState.Connected, 5000);
			send(display);
			display.Disconnect();

			var received = new MemoryStream();
			client.ReceiveTimeout = 5000;
			client.GetStream().CopyTo(received);
			return System.Text.Encoding.Latin1.GetString(received.ToArray());
		}
		finally
		{
			display.Disconnect();
			listener.Stop();
		}
	}

	[Fact]
	public void DisplayBoardsGetTheirLinesFramed()
	{
		// The ALGE board ends each line with the port's line end and sends them together.
		var time = AlgeGazDlineLine.GetTimeString(evdaro.Competition.Time.FromSeconds(3725.5m), evdaro.Competition.Precision.Hundredths, true);
		var lines = new[] { new AlgeGazDlineLine(null, "1", "123", time), new AlgeGazDlineLine('B', "", "7", "") };
		var alge = SendToBoard(
			port => new AlgeDlineDisplay(new AlgeDlineDisplaySettings { TcpClient = { RemoteHost = "127.0.0.1", RemotePort = port } }),
			display => display.SendEncapsulated(string.Concat(lines.Select(l => l.Line + System.Text.Encoding.ASCII.GetString(display.Settings.LineEnd.ToArray())))));
		Assert.Equal(" 112301:02:05.50 \r" + "B    7            \r", alge);

		// The FDS board sends the framed lines as they are; its preview leaves the colour codes out.
		var settings = new FdsMledDisplaySettings { Brightness = MledBrightness.Brightness75 };
		var mled = new FdsMledLine(settings, 3, FdsMledLine.StartColor(MledColor.Yellow) + "12 Ann" + FdsMledLine.EndColor());
		var fds = SendToBoard(
			port => { settings.TcpClient = new() { RemoteHost = "127.0.0.1", RemotePort = port }; return new FdsMledDisplay(settings); },
			display => display.SendPlain(mled.GetEncapsuledLine()));
		Assert.Equal("\u00023" + "3\u001BC312 Ann\u001BE\n", fds);
		Assert.Equal("3: 12 Ann", mled.GetInformationLine());
	}

	[Fact]
	public void UnknownColourOrBrightnessNames()
	{
		// An unknown colour falls back to green.
		Assert.Equal(FdsMledLine.StartColor(MledColor.Green), Render("{{ mled.StartColor \"Purple\" }}"));

		// An unknown brightness stops the render with Scriban's conversion message.
		var render = new RenderScript("{{ mled.CreateProtocol \"X\" 1 \"Brightness300\" }}");
		Assert.Null(render.ExecuteScript());
		Assert.Contains("Unable to convert type `string` to `enum`", render.ErrorMessage);
	}
}
