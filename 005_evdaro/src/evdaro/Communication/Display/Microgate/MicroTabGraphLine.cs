namespace evdaro.Communication.Display.Microgate;

/// <summary>
/// Text for a MicroTab graphic board at pixel x, y in a font and alignment. Frame: STX, "G",
/// x (3 digits), y (3 digits), font height (2 digits), alignment letter (L, C, R), text, ETX.
/// </summary>
public class MicroTabGraphLine
{
	/// <summary>
	/// The board the line is for; not part of the frame.
	/// </summary>
	public object Display { get; }
	public int X { get; }
	public int Y { get; }
	public string Text { get; }
	public MicroTabGraphFonts Font { get; }
	public MicroTabGraphAlignments Alignment { get; }

	public MicroTabGraphLine(object display, int x, int y, string text, MicroTabGraphFonts font, MicroTabGraphAlignments alignment)
	{
		this.Display = display;
		this.X = x;
		this.Y = y;
		this.Text = text ?? "";
		this.Font = font;
		this.Alignment = alignment;
	}

	public string GetEncapsuledLine()
	{
		return $"\u0002G{this.X:000}{this.Y:000}{(int)this.Font:00}{this.Alignment.ToString()[0]}{this.Text}\u0003";
	}
}
