using System.Text.RegularExpressions;

namespace evdaro.Communication.Display.Mled;

/// <summary>
/// One text line of an FDS MLED panel. Its frame is STX, the line number, the brightness digit,
/// the text and a line feed. The text may hold inline colour codes (StartColor, FillColor,
/// EndColor); the panel does not show them, so they take no room on the line.
/// </summary>
public class FdsMledLine
{
	private const char Escape = '\u001B';

	private static readonly Regex _colorCodes = new Regex("\u001B(C[0-9]|F[0-9]|E)");

	public FdsMledDisplaySettings Settings { get; }

	public int Line { get; }

	public string Text { get; }

	public FdsMledLine(FdsMledDisplaySettings settings, int line, string text)
	{
		this.Settings = settings;
		this.Line = line;
		this.Text = text ?? "";
	}

	public string GetEncapsuledLine()
	{
		var brightness = (int)(this.Settings?.Brightness ?? MledBrightness.Brightness100);
		return $"\u0002{this.Line}{brightness}{this.Text}\n";
	}

	/// <summary>
	/// The line as a person reads it: "line: text", without the colour codes.
	/// </summary>
	public string GetInformationLine()
	{
		return $"{this.Line}: {_colorCodes.Replace(this.Text, "")}";
	}

	/// <summary>
	/// The text after this code is shown in the colour, until EndColor or another colour; no
	/// colour gives an empty code.
	/// </summary>
	public static string StartColor(MledColor? color)
	{
		return color.HasValue ? $"{Escape}C{(int)color.Value}" : "";
	}

	/// <summary>
	/// Fills the rest of the line's background with the colour.
	/// </summary>
	public static string FillColor(MledColor color)
	{
		return $"{Escape}F{(int)color}";
	}

	/// <summary>
	/// Back to the panel's own colour.
	/// </summary>
	public static string EndColor()
	{
		return $"{Escape}E";
	}
}
