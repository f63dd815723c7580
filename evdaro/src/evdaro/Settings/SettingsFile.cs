using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace evdaro.Settings;

/// <summary>
/// A settings object kept in a JSON file. Loading runs the migration on the file first (it may
/// rewrite the file's text), then reads it; a missing file gives new settings, and a file that
/// cannot be read is kept as "&lt;file&gt;.backup" and replaced by new settings.
/// </summary>
public class SettingsFile<T> where T : class, new()
{
	private readonly JsonSerializerOptions _options;
	private readonly Action<string> _migration;

	public string Filename { get; private set; }

	public T Value { get; set; }

	/// <summary>
	/// The error of the last load when the file could not be read and was set aside, else null.
	/// </summary>
	public Exception LoadError { get; private set; }

	public SettingsFile(IEnumerable<JsonConverter> converters, Action<string> migration = null)
	{
		this._options = new JsonSerializerOptions { WriteIndented = true };
		foreach (var converter in converters)
			this._options.Converters.Add(converter);

		this._migration = migration;
	}

	public void Load(string filename)
	{
		this.Filename = filename;
		this.LoadError = null;

		if (!File.Exists(filename))
		{
			this.Value = new T();
			return;
		}

		this._migration?.Invoke(filename);

		try
		{
			this.Value = JsonSerializer.Deserialize<T>(File.ReadAllText(filename), this._options) ?? new T();
		}
		catch (JsonException ex)
		{
			this.LoadError = ex;
			File.Move(filename, filename + ".backup", true);
			this.Value = new T();
		}
	}

	public void Save()
	{
		var folder = Path.GetDirectoryName(Path.GetFullPath(this.Filename));
		Directory.CreateDirectory(folder);

		File.WriteAllText(this.Filename, JsonSerializer.Serialize(this.Value, this._options));
	}

	/// <summary>
	/// From now on the settings belong to the given file, which is written at once.
	/// </summary>
	public void SaveAs(string filename)
	{
		this.Filename = filename;
		this.Save();
	}
}
