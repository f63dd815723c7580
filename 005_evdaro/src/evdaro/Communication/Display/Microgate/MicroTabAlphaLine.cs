namespace evdaro.Communication.Display.Microgate;

/// <summary>
/// Text for a MicroTab alphanumeric board, placed at a row (1 is the top) and column (1 is the
/// left). Frame: STX, "A", row (1 digit), column (2 digits), text, ETX.
/// </summary>
public class MicroTabAlphaLine
{
	/// <summary>
	/// The board the line is for; not part of the frame.
	/// </summary>
	public object Display { get; }
	public int Row { get; }
	public int Column { get; }
	public string Text { get; }

	private MicroTabAlphaLine(object display, int row, int column, string text)
	{
		this.Display = display;
		this.Row = row;
		this.Column = column;
		this.Text = text ?? "";
	}

	public static MicroTabAlphaLine CreateString(object display, int row, int column, string text)
	{
		return new MicroTabAlphaLine(display, row, column, text);
	}

	public string GetEncapsuledLine()
	{
		return $"\u0002A{this.Row:0}{this.Column:00}{this.Text}\u0003";
	}
}
