using evdaro.Settings;
using Xunit;

namespace PelvaNorExchange.Tests;

/// <summary>
/// The settings and config files the application helper keeps: written on close, read on the
/// next start with the program's converters, migrated before reading, set aside when unreadable.
/// </summary>
public class SettingsFilesTests : IDisposable
{
	public abstract class Board
	{
		public string Description { get; set; }
	}

	public class LedBoard : Board
	{
		public int Brightness { get; set; }
	}

	public class TextBoard : Board
	{
		public string Text { get; set; }
	}

	public class TestConfig
	{
		public string ValueDirectory { get; set; }
		public List<Board> Boards { get; set; } = [];
	}

	private readonly string _folder = Directory.CreateTempSubdirectory().FullName;

	private string File(string name) => Path.Combine(this._folder, name);

	public void Dispose() => Directory.Delete(this._folder, true);

	/// <summary>
	/// The converters as App.cs gives them: boards kept under their base type come back as the
	/// board types they were.
	/// </summary>
	private static SettingsFile<TestConfig> Config(Action<string> migration = null) =>
		new SettingsFile<TestConfig>([new CustomJsonConverter<Board>([typeof(LedBoard), typeof(TextBoard)])], migration);

	[Fact]
	public void AFirstStartGetsDefaultsAndTheNextStartReadsWhatWasSaved()
	{
		// The program's migrations read the file, so they must not run before it exists.
		var first = Config(filename => System.IO.File.ReadAllText(filename));
		first.Load(File("Config.json"));
		Assert.Empty(first.Value.Boards);

		first.Value.Boards.Add(new LedBoard { Description = "Finish", Brightness = 3 });
		first.Value.Boards.Add(new TextBoard { Description = "Start", Text = "Go" });
		first.Save();

		var next = Config();
		next.Load(File("Config.json"));

		var led = Assert.IsType<LedBoard>(next.Value.Boards[0]);
		Assert.Equal(("Finish", 3), (led.Description, led.Brightness));
		Assert.Equal("Go", Assert.IsType<TextBoard>(next.Value.Boards[1]).Text);
	}

	[Fact]
	public void AnOlderFileIsMigratedBeforeItIsRead()
	{
		System.IO.File.WriteAllText(File("Config.json"), """{ "StartListDirectory": "lists" }""");

		// Like App.cs: rename the old key in the file's text and write it back.
		var config = Config(filename =>
		{
			var json = System.IO.File.ReadAllText(filename).Replace("\"StartListDirectory\"", "\"ValueDirectory\"");
			System.IO.File.WriteAllText(filename, json);
		});
		config.Load(File("Config.json"));

		Assert.Equal("lists", config.Value.ValueDirectory);
	}

	[Fact]
	public void AnUnreadableFileIsKeptAsBackupAndDefaultsAreUsed()
	{
		const string content = """{ "ValueDirectory": "lists", """;
		System.IO.File.WriteAllText(File("Config.json"), content);

		var config = Config();
		config.Load(File("Config.json"));

		Assert.NotNull(config.LoadError);
		Assert.Null(config.Value.ValueDirectory);
		Assert.False(System.IO.File.Exists(File("Config.json")));
		Assert.Equal(content, System.IO.File.ReadAllText(File("Config.json.backup")));
	}
}
