/*
 * Saves the program's Settings.json and Config.json and reads them back, the way a close and the
 * next start do. Each test gets its own temporary folder, and Load builds a SettingsFile over one
 * file per type in it. The test fills values, saves, loads fresh SettingsFile objects from the
 * same files and compares. The converter list is the one the application passes, so members held
 * behind a base type or interface come back as their concrete types.
 */
using System.Text.Json.Serialization;
using evdaro.Communication;
using evdaro.Communication.Timing;
using evdaro.Communication.Timing.Alge;
using evdaro.Communication.Timing.Pelvanor;
using evdaro.Licensing;
using evdaro.Settings;
using PelvaNorExchange.Displayboards;
using PelvaNorExchange.Displayboards.AlgeTiming;
using PelvaNorExchange.Displayboards.Custom;
using PelvaNorExchange.Displayboards.Fds;
using PelvaNorExchange.Displayboards.Screens;
using PelvaNorExchange.ImpulsesPush;
using PelvaNorExchange.Templates;
using Xunit;

namespace PelvaNorExchange.Tests;

/// <summary>
/// The program's Settings.json and Config.json, written on close and read on the next start.
/// ApplicationHelper can't be built here (its Load names MessageBox), so through the SettingsFile
/// it keeps them in, with the converters App.cs passes it.
/// </summary>
public class ProgramSettingsTests : IDisposable
{
	/// <summary>
	/// xUnit creates a new instance for every test, so each test gets its own empty folder, and
	/// Dispose removes it recursively with everything saved.
	/// </summary>
	private readonly string _folder = Directory.CreateTempSubdirectory().FullName;

	public void Dispose() => Directory.Delete(this._folder, true);

	/// <summary>
	/// Points a SettingsFile for T at "&lt;TypeName&gt;.json" in the temp folder and loads it. On
	/// the first call no file exists yet, but the test writes into Value straight away, so Load
	/// must still yield a usable Value.
	/// </summary>
	private SettingsFile<T> Load<T>() where T : class, new()
	{
		// Scriban templates, timing settings resolved among the types found in both timing
		// assemblies, display settings, and display boards limited to the four subtypes listed
		// here.
		JsonConverter[] converters =
		[
			new ScribanScriptJsonConverter(),
			new JsonTimingSettingsConverter(ITimingSettings.GetAllTimingSettingsTypes(typeof(TimingSettings).Assembly, typeof(AlgeTimyUsbTimingSettings).Assembly)),
			new evdaro.Communication.Display.JsonDisplaySettingsConverter(),
			new CustomJsonConverter<DisplayboardSettings>([typeof(FdsMledDisplayboardSettings), typeof(AlgeDlineDisplayboardSettings), typeof(ScreensDisplayboardSettings), typeof(CustomDisplayboardSettings)]),
		];
		var file = new SettingsFile<T>(converters);
		file.Load(Path.Combine(this._folder, typeof(T).Name + ".json"));
		return file;
	}

	[Fact]
	public void SettingsAndAConfigWithABoardOfEachTypeAreReadBackAsTheSameTypes()
	{
		var settings = Load<Settings>();
		settings.Value.OnlineActivation = new OnlineActivationSettings { KeyCode = "K-1" };
		settings.Value.Converter.ApiKey = "key";
		var config = Load<Config>();
		// One board of each subtype given to CustomJsonConverter, so the type check below covers
		// the converter's whole list. The Custom board also carries a Scriban template for that
		// converter.
		config.Value.Displayboards.Displayboards.AddRange([
			new FdsMledDisplayboardSettings { Description = "Finish", Mode = DisplayboardModes.Clock },
			new AlgeDlineDisplayboardSettings { Description = "Start" },
			new ScreensDisplayboardSettings { Description = "Screen" },
			new CustomDisplayboardSettings { Description = "Custom", ClockTemplate = new("{{ 1 }}") }]);
		// The timing is stored behind ITimingSettings, so only JsonTimingSettingsConverter can
		// restore it as PelvanorUbidiumTimingSettings.
		config.Value.ImpulsesPush.Timings.Add(new ImpulsesPushTimingSettings { TimingSettings = new PelvanorUbidiumTimingSettings { Hostname = "127.0.0.1", Port = 5001 } });
		config.Value.ExporterReceiver.TcpServer.LocalPort = 3612;

		// AppHelper.Close on exit, then the next start.
		settings.Save();
		config.Save();
		// New SettingsFile objects, so every value asserted below can only have come from the
		// files just written.
		settings = Load<Settings>();
		config = Load<Config>();

		Assert.Equal(("K-1", "key"), (settings.Value.OnlineActivation.KeyCode, settings.Value.Converter.ApiKey));
		var boards = config.Value.Displayboards.Displayboards;
		// Assert.Equal compares the sequences element by element, so the order of the boards is
		// checked as well as their types.
		Assert.Equal([typeof(FdsMledDisplayboardSettings), typeof(AlgeDlineDisplayboardSettings), typeof(ScreensDisplayboardSettings), typeof(CustomDisplayboardSettings)], boards.Select(b => b.GetType()));
		Assert.Equal(["Finish", "Start", "Screen", "Custom"], boards.Select(b => b.Description));
		Assert.Equal(DisplayboardModes.Clock, boards[0].Mode);
		Assert.Equal("{{ 1 }}", ((CustomDisplayboardSettings)boards[3]).ClockTemplate.Template.ScriptText);
		var timing = Assert.IsType<PelvanorUbidiumTimingSettings>(Assert.Single(config.Value.ImpulsesPush.Timings).TimingSettings);
		Assert.Equal(("127.0.0.1", 5001), (timing.Hostname, timing.Port));
		// Only the TCP server port was set; the receiver is expected to read back as
		// CommunicationSettings of type TcpServer, with that port.
		var receiver = Assert.IsType<CommunicationSettings>(config.Value.ExporterReceiver);
		Assert.Equal((CommunicationTypes.TcpServer, 3612), (receiver.Type, receiver.TcpServer.LocalPort));
	}
}
