namespace evdaro.Communication.Display.Microgate;

/// <summary>
/// Text for a MicroTab alphanumeric board, placed at a row (1 is the top) and column (1 is the
/// left). Frame: STX, "A", row (1 digit), column (2 digits), text, ETX.
/// </summary>
public class MicroTabAlphaLine
{
	private readonly int _row;
	private readonly int _column;
	private readonly string _text;

	private MicroTabAlphaLine(int row, int column, string text)
	{
		this._row = row;
		this._column = column;
		this._text = text;
	}

	/// <summary>
	/// The display is the board the line is for; it is not part of the frame.
	/// </summary>
	public static MicroTabAlphaLine CreateString(object display, int row, int column, string text)
	{
		return new MicroTabAlphaLine(row, column, text);
	}

	public string GetEncapsuledLine()
	{
		return $"\u0002A{this._row:0}{this._column:00}{this._text}\u0003";
	}
}
