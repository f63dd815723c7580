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
	public const int RankWidth = 2;
	public const int BibWidth = 3;
	public const int TimeWidth = 12;

	public char? Address { get; }
	public string Rank { get; }
	public string Bib { get; }
	public string Time { get; }

	/// <summary>
	/// The line without its line end.
	/// </summary>
	public string Line => GetString(this.Address, this.Rank, this.Bib, this.Time);

	public AlgeGazDlineLine(char? address, string rank, string bib, string time)
	{
		this.Address = address;
		this.Rank = rank;
		this.Bib = bib;
		this.Time = time;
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
	/// the fraction in 4 (".1  ", ".12 ", ".123", or 4 blanks for Full; finer precisions are cut
	/// to thousandths). Without leading zeros the unused places and their separators are blanks,
	/// e.g. 65.3 s with Tenths gives "    1:05.3  "; with them "00:01:05.3  ". No time gives 13
	/// blanks.
	/// </summary>
	public static string GetTimeString(Time time, Precision precision, bool showLeadingZeros)
	{
		if (time == null)
			return "             ";

		var ts = time.ToTimeSpan();
		var negative = ts < TimeSpan.Zero;
		if (negative)
			ts = ts.Negate();

		var digits = Math.Min((int)precision, (int)Precision.OneTimerOneThousand);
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
