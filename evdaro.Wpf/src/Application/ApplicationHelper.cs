using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text.Json.Serialization;
using System.Windows;
using evdaro.Settings;
using Microsoft.Win32;

namespace evdaro.Wpf.Application;

/// <summary>
/// The program's files: its settings and the current config, both JSON, and the folder under
/// Documents that holds the settings, logs, keyboard bindings and window layout. The config is
/// the file given as the first ".json" argument, else the config file name in the documents
/// folder. Both files are saved by <see cref="Close"/>.
/// </summary>
public class ApplicationHelper<TSettings, TConfig>
	where TSettings : class, new()
	where TConfig : class, new()
{
	public string ApplicationId { get; }

	public string DocumentsPath { get; }

	public SettingsFile<TSettings> Settings { get; }

	public SettingsFile<TConfig> Config { get; }

	public string KeyboardBindingsFilename => GetDocumentsFilename("KeyboardBindings.json");

	/// <param name="applicationId">Names the documents folder; null takes the program's assembly name.</param>
	/// <param name="settingsMigration">Called with the settings file name before it is read.</param>
	/// <param name="configMigration">Called with a config file name before it is read.</param>
	public ApplicationHelper(string settingsFilename, string configFilename, string[] args, string applicationId,
		IEnumerable<JsonConverter> converters, Action<string> settingsMigration = null, Action<string> configMigration = null)
	{
		ApplicationId = applicationId ?? Assembly.GetEntryAssembly()?.GetName().Name ?? "evdaro";
		DocumentsPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), ApplicationId);
		Directory.CreateDirectory(DocumentsPath);

		Settings = new SettingsFile<TSettings>(converters, settingsMigration);
		Config = new SettingsFile<TConfig>(converters, configMigration);

		Load(Settings, GetDocumentsFilename(settingsFilename));

		var configArgument = args?.FirstOrDefault(a => a.EndsWith(".json", StringComparison.OrdinalIgnoreCase));
		Load(Config, configArgument ?? GetDocumentsFilename(configFilename));
	}

	public string GetFilename(string path, string filename)
	{
		return Path.Combine(path, filename);
	}

	public string GetDocumentsFilename(string filename)
	{
		return GetFilename(DocumentsPath, filename);
	}

	public string GetWindowLayoutFilename()
	{
		return GetDocumentsFilename("DockingState.xml");
	}

	/// <summary>
	/// A log writing to the file of that name in the documents folder's Logs folder.
	/// </summary>
	public Task<evdaro.Logging.Logging> GetLoggingAsync(string filename)
	{
		return Task.Run(() =>
		{
			var folder = GetFilename(DocumentsPath, "Logs");
			Directory.CreateDirectory(folder);
			return new evdaro.Logging.Logging(GetFilename(folder, filename));
		});
	}

	/// <summary>
	/// Saves the current config, then starts a new one in a file the user names.
	/// </summary>
	public bool PromptForNewConfig()
	{
		var dialog = CreateDialog(new SaveFileDialog { FileName = "Config.json" });
		if (dialog.ShowDialog() != true)
			return false;

		Config.Save();
		Config.Value = new TConfig();
		Config.SaveAs(dialog.FileName);
		return true;
	}

	/// <summary>
	/// Saves the current config, then loads one the user picks.
	/// </summary>
	public bool PromptForLoadConfig()
	{
		var dialog = CreateDialog(new OpenFileDialog());
		if (dialog.ShowDialog() != true)
			return false;

		Config.Save();
		Load(Config, dialog.FileName);
		return true;
	}

	/// <summary>
	/// Writes the current config to a file the user names, which becomes the current config file.
	/// </summary>
	public bool PromptForSaveConfigAs()
	{
		var dialog = CreateDialog(new SaveFileDialog { FileName = Path.GetFileName(Config.Filename) });
		if (dialog.ShowDialog() != true)
			return false;

		Config.SaveAs(dialog.FileName);
		return true;
	}

	public void OpenSettingsFolder()
	{
		Process.Start(new ProcessStartInfo(DocumentsPath) { UseShellExecute = true });
	}

	/// <summary>
	/// Saves the settings and the config.
	/// </summary>
	public void Close()
	{
		Settings.Save();
		Config.Save();
	}

	private FileDialog CreateDialog(FileDialog dialog)
	{
		dialog.Filter = "JSON (*.json)|*.json";
		dialog.DefaultExt = ".json";
		dialog.InitialDirectory = Path.GetDirectoryName(Path.GetFullPath(Config.Filename));
		return dialog;
	}

	/// <summary>
	/// A file that could not be read has been set aside as .backup; the user is told so.
	/// </summary>
	private static void Load<T>(SettingsFile<T> file, string filename) where T : class, new()
	{
		file.Load(filename);
		if (file.LoadError != null)
		{
			MessageBox.Show($"{filename} could not be read and was kept as {filename}.backup; defaults are used instead.\n\n{file.LoadError.Message}",
				Path.GetFileName(filename), MessageBoxButton.OK, MessageBoxImage.Warning);
		}
	}
}
