/*
 * Pins the time and text rules that scripts and display lines depend on. These cover parsing
 * runtimes and times of day, reading bibs, and placing a field's time of day on today's date. They
 * also cover runtime and pattern formatting at each precision, the twelve-column Gaz time from
 * both script engines, and TrimPad widths. Test inputs pass through Seconds so that the decimal
 * digits written in the cases become exact ticks.
 */
using evdaro.Competition;
using evdaro.Extensions;
using evdaro.PelvaNor.WebServer.Event;
using evdaro.Scripting.Jint.Extensions;
using evdaro.Scripting.Scriban.Functions;
using Xunit;

namespace PelvaNorExchange.Tests;

/// <summary>
/// The rules the scripts and display lines rest on: reading bibs, reading and writing times,
/// precision, alignment and padding.
/// </summary>
public class TimeFormattingTests
{
	/// <summary>
	/// Goes through decimal so that 3725.37 becomes exactly 37253700000 ticks. Multiplying the
	/// double directly could land just below that and change a truncated digit.
	/// </summary>
	private static TimeSpan Seconds(double seconds) => TimeSpan.FromTicks((long)((decimal)seconds * TimeSpan.TicksPerSecond));

	/// <summary>
	/// Runtimes fill from the seconds side: "2:05.3" is 2 minutes plus 5.3 seconds, which gives
	/// 125.3. Times of day fill from the hours side: "10:30" is 10 hours and 30 minutes, which
	/// gives 37800, while a bare "36000" is taken as seconds.
	/// </summary>
	[Theory]
	[InlineData("5.3", false, 5.3)]
	[InlineData("2:05.3", false, 125.3)]
	[InlineData("1:02:05.37", false, 3725.37)]
	[InlineData("-0:05", false, -5)]
	[InlineData("10:30", true, 37800)]
	[InlineData("10:30:15.2", true, 37815.2)]
	[InlineData("36000", true, 36000)]
	public void TimesAreReadFromTheRightAsRuntimesAndFromTheLeftAsTimesOfDay(string text, bool timeOfDay, double seconds)
	{
		var time = timeOfDay ? Time.ParseTimeOfDay(text) : Time.ParseRuntime(text);

		Assert.Equal((decimal)seconds, time.Value);
	}

	[Theory]
	[InlineData("1:2:3:4")]
	[InlineData("a:05")]
	[InlineData("")]
	public void TextThatIsNoTimeIsRefused(string text)
	{
		// Four parts, a letter and empty text all fail. Time.ParseRuntime throws, while ToTimeSpan
		// returns null instead.
		Assert.Throws<FormatException>(() => Time.ParseRuntime(text));
		Assert.Null(evdaro.Extensions.TimeSpanExtensions.ToTimeSpan(text));
	}

	[Fact]
	public void BibsOfTheSameNumberAreTheSameBib()
	{
		// The leading space is ignored, so both give equal bibs; text that is not a number gives
		// null.
		Assert.True(Bib.FromString(" 12") == Bib.FromString("12"));
		Assert.Null(Bib.FromString("A1"));
	}

	[Fact]
	public void AFieldHoldingATimeOfDayIsPlacedOnToday()
	{
		var field = new FieldModel();
		field.AddField("Finish", "10:30:15.2");

		// The field is added as "Finish" but looked up as "finish", so the lookup ignores case.
		// 10:30:15.2 is 37815.2 seconds after midnight today.
		Assert.Equal(DateTime.Today.Add(TimeSpan.FromSeconds(37815.2)), field.GetDateTimeOffset("finish", null)!.Value.DateTime);
	}

	/// <summary>
	/// Digits are cut, not rounded: 3725.379 at hundredths gives .37, not .38, and 5.3799 at
	/// thousandths gives 5.379. The sign stays in front of the minutes, as in -1:05.5.
	/// </summary>
	[Theory]
	[InlineData(3725.379, Precision.Full, "1:02:05")]
	[InlineData(3725.379, Precision.Hundredths, "1:02:05.37")]
	[InlineData(125.3, Precision.Tenths, "2:05.3")]
	[InlineData(5.3799, Precision.OneTimerOneThousand, "5.379")]
	[InlineData(-65.5, Precision.Tenths, "-1:05.5")]
	public void RuntimesCutTheFractionToThePrecision(double seconds, Precision precision, string expected)
	{
		Assert.Equal(expected, Seconds(seconds).ToRuntimeString(precision));
	}

	/// <summary>
	/// Capital units are dropped while they are zero. For 5.37 seconds, "HH:Mm:ss.k" drops the
	/// hours and keeps "0:05.3", while "HH:MM:ss" leaves only "05". The lower-case "hh:mm:ss" keeps
	/// every unit, giving "00:00:05".
	/// </summary>
	[Theory]
	[InlineData(3725.37, "HH:Mm:ss", "1:02:05")]
	[InlineData(125.37, "HH:Mm:ss.kk", "2:05.37")]
	[InlineData(5.37, "HH:Mm:ss.k", "0:05.3")]
	[InlineData(5.37, "HH:MM:ss", "05")]
	[InlineData(5.37, "hh:mm:ss", "00:00:05")]
	public void TheResultsServiceFormatLeavesOutEmptyCapitalUnits(double seconds, string format, string expected)
	{
		Assert.Equal(expected, Seconds(seconds).ToFormattedPelvaNorString(format));
	}

	[Fact]
	public void TheEvdaroFormatNeedsNoEscapes()
	{
		// 90125.379 seconds is 25 hours, 2 minutes and 5.379 seconds. Hours do not wrap at 24, and
		// "ff" cuts the fraction to 37.
		Assert.Equal("25:02:05.37", TimeSpanFunctions.FormatEvdaro(Seconds(90125.379), "h:mm:ss.ff"));
	}

	/// <summary>
	/// Each result is exactly twelve characters. At Full, 65.37 centres as "1:05" with four spaces
	/// on each side. With leading zeros it becomes "00:01:05.3" plus two trailing spaces.
	/// Ten-thousandths still show only three fraction digits.
	/// </summary>
	[Theory]
	[InlineData(65.37, Precision.Full, false, "    1:05    ")]
	[InlineData(65.37, Precision.Tenths, true, "00:01:05.3  ")]
	[InlineData(5.37, Precision.Hundredths, false, "       5.37 ")]
	[InlineData(36005.3799, Precision.Ten_Thousands, false, "10:00:05.379")]
	public void GazTimesFillTwelveColumnsAtEveryPrecision(double seconds, Precision precision, bool leadingZeros, string expected)
	{
		var timeSpan = Seconds(seconds);

		Assert.Equal(expected, AlgeGazDlineFunctions.FormatTimeSpan(timeSpan, precision, leadingZeros));
		// The Jint side caps at thousandths and gives the same columns.
		Assert.Equal(expected, AlgeGazDlineExtensions.ToTimeString(timeSpan, precision, leadingZeros));
	}

	/// <summary>
	/// Short text is padded and long text is cut from its right end, even when right-aligned:
	/// "Anderson" becomes "Ander". Centring 2 characters in 5 puts one space left and two right,
	/// and null gives only spaces.
	/// </summary>
	[Theory]
	[InlineData("12", 5, TextAlignment.Left, "12   ")]
	[InlineData("12", 5, TextAlignment.Right, "   12")]
	[InlineData("12", 5, TextAlignment.Center, " 12  ")]
	[InlineData("Anderson", 5, TextAlignment.Right, "Ander")]
	[InlineData(null, 3, TextAlignment.Left, "   ")]
	public void TrimPadGivesExactlyTheWidth(string text, int length, TextAlignment alignment, string expected)
	{
		Assert.Equal(expected, text.TrimPad(length, alignment));
	}
}
