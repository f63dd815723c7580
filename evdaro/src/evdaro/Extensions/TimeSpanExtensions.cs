using System.Globalization;
using System.Text;
using evdaro.Competition;

namespace evdaro.Extensions;

public static class TimeSpanExtensions
{
	/// <summary>
	/// Numbers are seconds, a DateTime or DateTimeOffset gives its time of day, and text is read
	/// as a running time (a comma may stand for the decimal point). Anything else, or text that
	/// is not a time, gives null.
	/// </summary>
	public static TimeSpan? ToTimeSpan(this object obj)
	{
		switch (obj)
		{
			case null:
				return null;
			case TimeSpan ts:
				return ts;
			case Time time:
				return time.ToTimeSpan();
			case DateTime dt:
				return dt.TimeOfDay;
			case DateTimeOffset dto:
				return dto.TimeOfDay;
			case int or long or double or float or decimal:
				return TimeSpan.FromTicks((long)(Convert.ToDecimal(obj) * TimeSpan.TicksPerSecond));
			case string text:
				try
				{
					return Time.Parse(text.Replace(",", "."))?.ToTimeSpan();
				}
				catch (FormatException)
				{
					return null;
				}
		}

		return null;
	}

	/// <summary>
	/// A running time: hours only when there are any, minutes only when there are any or hours
	/// are shown, e.g. "1:02:05.3", "2:05.3", "5.3" with Tenths. Fractions are cut, not rounded.
	/// </summary>
	public static string ToRuntimeString(this TimeSpan timeSpan, Precision precision = Precision.Full)
	{
		if (timeSpan < TimeSpan.Zero)
			return "-" + timeSpan.Negate().ToRuntimeString(precision);

		var hours = (long)timeSpan.TotalHours;
		string result;
		if (hours > 0)
			result = $"{hours}:{timeSpan.Minutes:00}:{timeSpan.Seconds:00}";
		else if (timeSpan.Minutes > 0)
			result = $"{timeSpan.Minutes}:{timeSpan.Seconds:00}";
		else
			result = $"{timeSpan.Seconds}";

		return result + Fraction(timeSpan, (int)precision, ".");
	}

	/// <summary>
	/// Null gives an empty string.
	/// </summary>
	public static string ToRuntimeString(this TimeSpan? timeSpan, Precision precision = Precision.Full)
	{
		return timeSpan.HasValue ? timeSpan.Value.ToRuntimeString(precision) : "";
	}

	/// <summary>
	/// A duration as a running time, with thousandths when withMilliseconds is set.
	/// </summary>
	public static string ToFormattedString(this TimeSpan timeSpan, bool withMilliseconds)
	{
		return timeSpan.ToRuntimeString(withMilliseconds ? Precision.OneTimerOneThousand : Precision.Full);
	}

	/// <summary>
	/// Formats with .NET-like letters that need no escaping: h or H hours (all of them, also past
	/// 24), m minutes, s seconds, f digits of the fraction (cut, not rounded); the count of letters
	/// is the least number of digits. Text in single quotes and any other character are written as
	/// they stand, e.g. "hh:mm:ss.ff" gives "01:02:05.30". Negative times get a leading "-".
	/// </summary>
	public static string ToFormattedString(this TimeSpan timeSpan, string format)
	{
		if (timeSpan < TimeSpan.Zero)
			return "-" + timeSpan.Negate().ToFormattedString(format);

		var result = new StringBuilder();
		var i = 0;
		while (i < format.Length)
		{
			var c = format[i];
			if (c == '\'')
			{
				var end = format.IndexOf('\'', i + 1);
				if (end < 0)
					end = format.Length;
				result.Append(format, i + 1, end - i - 1);
				i = end + 1;
				continue;
			}

			var count = RunLength(format, i);
			switch (c)
			{
				case 'h':
				case 'H':
					result.Append(((long)timeSpan.TotalHours).ToString(new string('0', count), CultureInfo.InvariantCulture));
					break;
				case 'm':
					result.Append(timeSpan.Minutes.ToString(new string('0', count), CultureInfo.InvariantCulture));
					break;
				case 's':
					result.Append(timeSpan.Seconds.ToString(new string('0', count), CultureInfo.InvariantCulture));
					break;
				case 'f':
					result.Append(Fraction(timeSpan, count, ""));
					break;
				default:
					result.Append(format, i, count);
					break;
			}
			i += count;
		}

		return result.ToString();
	}

	/// <summary>
	/// Formats with the letters of the results service: h hours, m minutes, s seconds, k digits of
	/// the fraction (cut, not rounded). A unit in lower case is always written with as many digits
	/// as letters. A unit starting with a capital letter has no leading zero when no larger unit
	/// is written; written all in capitals (HH, MM) it is left out, together with the separator
	/// after it, when it is zero and no larger unit is written. So "HH:Mm:ss" gives "1:02:05",
	/// "2:05" and "0:05", and "hh:mm:ss" gives "00:00:05". Negative times get a leading "-".
	/// </summary>
	public static string ToFormattedPelvaNorString(this TimeSpan timeSpan, string format)
	{
		if (timeSpan < TimeSpan.Zero)
			return "-" + timeSpan.Negate().ToFormattedPelvaNorString(format);

		var result = new StringBuilder();
		var largerUnitWritten = false;
		var i = 0;
		while (i < format.Length)
		{
			var c = format[i];
			var count = RunLength(format, i, true);
			var run = format.Substring(i, count);
			long? value = char.ToLowerInvariant(c) switch
			{
				'h' => (long)timeSpan.TotalHours,
				'm' => timeSpan.Minutes,
				's' => timeSpan.Seconds,
				_ => null,
			};

			if (value.HasValue)
			{
				var leadingCapital = char.IsUpper(run[0]);
				if (leadingCapital && !largerUnitWritten && value == 0 && run.All(char.IsUpper))
				{
					// Left out, and so is the separator that follows it.
					i += count;
					if (i < format.Length && !char.IsLetter(format[i]))
						i++;
					continue;
				}

				var digits = leadingCapital && !largerUnitWritten ? 1 : count;
				result.Append(value.Value.ToString(new string('0', digits), CultureInfo.InvariantCulture));
				largerUnitWritten = true;
			}
			else if (char.ToLowerInvariant(c) == 'k')
			{
				result.Append(Fraction(timeSpan, count, ""));
			}
			else
			{
				result.Append(run);
			}

			i += count;
		}

		return result.ToString();
	}

	/// <summary>
	/// The first digits of the second's fraction, cut, after the separator; nothing for 0 digits.
	/// </summary>
	private static string Fraction(TimeSpan timeSpan, int digits, string separator)
	{
		if (digits <= 0)
			return "";

		var ticks = timeSpan.Ticks % TimeSpan.TicksPerSecond;
		var text = ticks.ToString("0000000", CultureInfo.InvariantCulture).PadRight(digits, '0');
		return separator + text.Substring(0, digits);
	}

	private static int RunLength(string format, int start, bool ignoreCase = false)
	{
		var c = ignoreCase ? char.ToLowerInvariant(format[start]) : format[start];
		var end = start;
		while (end < format.Length && (ignoreCase ? char.ToLowerInvariant(format[end]) : format[end]) == c)
			end++;

		return end - start;
	}
}
