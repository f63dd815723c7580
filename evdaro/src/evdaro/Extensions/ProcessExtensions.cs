using System.Diagnostics;

namespace evdaro.Extensions;

/// <summary>
/// Hands a file, folder or address to the operating system's shell.
/// </summary>
public static class ProcessExtensions
{
	/// <summary>
	/// Opens the file with the program the system associates with it.
	/// </summary>
	public static void StartProcess(this string filename)
	{
		Process.Start(new ProcessStartInfo(filename) { UseShellExecute = true });
	}

	/// <summary>
	/// Opens the address in the default browser.
	/// </summary>
	public static void StartBrowser(this string url)
	{
		url.StartProcess();
	}

	/// <summary>
	/// Opens the file's folder in Explorer with the file selected.
	/// </summary>
	public static void OpenExplorerWithFileSelected(this string filename)
	{
		Process.Start("explorer.exe", $"/select,\"{filename}\"");
	}

	/// <summary>
	/// Opens the folder in Explorer.
	/// </summary>
	public static void OpenExplorerWithFolder(this string folder)
	{
		Process.Start("explorer.exe", $"\"{folder}\"");
	}
}
