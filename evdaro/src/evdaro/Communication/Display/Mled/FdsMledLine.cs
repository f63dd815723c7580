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

	private readonly FdsMledDisplaySettings _settings;
	private readonly int _line;
	private readonly string _text;

	public FdsMledLine(FdsMledDisplaySettings settings, int line, string text)
	{
		this._settings = settings;
		this._line = line;
		this._text = text;
	}

	public string GetEncapsuledLine()
	{
		return $"\u0002{this._line}{(int)this._settings.Brightness}{this._text}\n";
	}

	/// <summary>
	/// The line as a person reads it: "line: text", without the colour codes.
	/// </summary>
	public string GetInformationLine()
	{
		return $"{this._line}: {_colorCodes.Replace(this._text, "")}";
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
