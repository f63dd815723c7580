using evdaro.Competition;
using evdaro.Extensions;

namespace evdaro.Communication.Display.Alge;

/// <summary>
/// One line of an ALGE GAZ / D-line board: the line's address letter (none for a board without
/// addresses), rank 2, bib 3 and time 12 characters. Shorter fields are padded on the left,
/// longer ones cut to their width, so every field keeps its columns.
/// </summary>
public class AlgeGazDlineLine
{
	private const int RankWidth = 2;
	private const int BibWidth = 3;
	private const int TimeWidth = 12;

	private readonly char? _address;
	private readonly string _rank;
	private readonly string _bib;
	private readonly string _time;

	/// <summary>
	/// The line without its line end.
	/// </summary>
	public string Line => GetString(this._address, this._rank, this._bib, this._time);

	public AlgeGazDlineLine(char? address, string rank, string bib, string time)
	{
		this._address = address;
		this._rank = rank;
		this._bib = bib;
		this._time = time;
	}

	public static string GetString(char? address, string rank, string bib, string time)
	{
		return (address?.ToString() ?? "")
			+ rank.TrimPad(RankWidth, TextAlignment.Right)
			+ bib.TrimPad(BibWidth, TextAlignment.Right)
			+ time.TrimPad(TimeWidth, TextAlignment.Right);
	}

	/// <summary>
	/// A time for the time field: hours, minutes and seconds right-aligned in 8 characters, then
	/// the fraction in 4 (".1  ", ".12 ", ".123", or 4 blanks for Full). Without leading zeros the
	/// unused places and their separators are blanks, e.g. 65.3 s with Tenths gives "    1:05.3  ";
	/// with them "00:01:05.3  ".
	/// </summary>
	public static string GetTimeString(Time time, Precision precision, bool showLeadingZeros)
	{
		var ts = time.ToTimeSpan();
		var negative = ts < TimeSpan.Zero;
		if (negative)
			ts = ts.Negate();

		var digits = (int)precision;
		var clock = ts.ToFormattedString("hh:mm:ss");
		if (!showLeadingZeros)
		{
			// Blanks for the leading zeros and the separators before the first digit shown,
			// keeping the last seconds digit.
			var first = 0;
			while (first < clock.Length - 1 && (clock[first] == '0' || clock[first] == ':'))
				first++;
			clock = new string(' ', first) + clock.Substring(first);
		}
		if (negative)
			clock = "-" + clock.TrimStart();

		var fraction = digits > 0 ? "." + ts.ToFormattedString(new string('f', digits)) : "";
		return clock.TrimPad(8, TextAlignment.Right) + fraction.PadRight(4);
	}
}
