namespace evdaro.Communication.Display.Microgate;

/// <summary>
/// Text for a MicroTab graphic board at pixel x, y in a font and alignment. Frame: STX, "G",
/// x (3 digits), y (3 digits), font height (2 digits), alignment letter (L, C, R), text, ETX.
/// </summary>
public class MicroTabGraphLine
{
	private readonly int _x;
	private readonly int _y;
	private readonly string _text;
	private readonly MicroTabGraphFonts _font;
	private readonly MicroTabGraphAlignments _alignment;

	/// <summary>
	/// The display is the board the line is for; it is not part of the frame.
	/// </summary>
	public MicroTabGraphLine(object display, int x, int y, string text, MicroTabGraphFonts font, MicroTabGraphAlignments alignment)
	{
		this._x = x;
		this._y = y;
		this._text = text;
		this._font = font;
		this._alignment = alignment;
	}

	public string GetEncapsuledLine()
	{
		return $"\u0002G{this._x:000}{this._y:000}{(int)this._font:00}{this._alignment.ToString()[0]}{this._text}\u0003";
	}
}
