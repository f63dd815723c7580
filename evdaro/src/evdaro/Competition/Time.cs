using System.Globalization;
using evdaro.Extensions;

namespace evdaro.Competition;

/// <summary>
/// A time of day or a running time, held as seconds (since midnight for a time of day). A Time
/// never changes: AddSeconds gives a new one.
/// </summary>
public class Time
{
	public decimal Value { get; }

	private Time(decimal seconds)
	{
		this.Value = seconds;
	}

	public static Time FromSeconds(decimal seconds)
	{
		return new Time(seconds);
	}

	/// <summary>
	/// Takes the time of day only; the date is dropped.
	/// </summary>
	public static Time FromDateTime(DateTime dateTime)
	{
		return new Time(dateTime.TimeOfDay.Ticks / (decimal)TimeSpan.TicksPerSecond);
	}

	/// <summary>
	/// A running time counts from the right: "5.3" is seconds, "2:05.3" minutes and seconds,
	/// "1:02:05.3" hours, minutes and seconds. A leading "-" makes it negative.
	/// </summary>
	public static Time ParseRuntime(string text)
	{
		return Parse(text, false);
	}

	/// <summary>
	/// A time of day counts from the left: "10:30" is hours and minutes, "10:30:15.2" hours,
	/// minutes and seconds. A plain number is seconds since midnight.
	/// </summary>
	public static Time ParseTimeOfDay(string text)
	{
		return Parse(text, true);
	}

	/// <summary>
	/// Reads a running time as ParseRuntime does; empty text gives null.
	/// </summary>
	public static Time Parse(string text)
	{
		if (string.IsNullOrWhiteSpace(text))
			return null;

		return ParseRuntime(text);
	}

	private static Time Parse(string text, bool timeOfDay)
	{
		var trimmed = text?.Trim() ?? "";
		var negative = trimmed.StartsWith("-");
		if (negative)
			trimmed = trimmed.Substring(1);

		var parts = trimmed.Split(':');
		if (parts.Length > 3 || !decimal.TryParse(parts[^1], NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out var last))
			throw new FormatException($"'{text}' is not a time");

		var units = new List<decimal>();
		for (int i = 0; i < parts.Length - 1; i++)
		{
			if (!int.TryParse(parts[i], NumberStyles.None, CultureInfo.InvariantCulture, out var unit))
				throw new FormatException($"'{text}' is not a time");
			units.Add(unit);
		}
		units.Add(last);

		// A time of day with two parts is hours and minutes, so it gets a zero seconds part.
		if (timeOfDay && units.Count == 2)
			units.Add(0);

		decimal seconds = 0;
		foreach (var unit in units)
			seconds = seconds * 60 + unit;

		return new Time(negative ? -seconds : seconds);
	}

	public Time AddSeconds(decimal seconds)
	{
		return new Time(this.Value + seconds);
	}

	public TimeSpan ToTimeSpan()
	{
		return TimeSpan.FromTicks((long)(this.Value * TimeSpan.TicksPerSecond));
	}

	/// <summary>
	/// Places the time of day on today's local date.
	/// </summary>
	public DateTimeOffset ToDateTimeOffset()
	{
		return new DateTimeOffset(DateTime.Today.Add(this.ToTimeSpan()));
	}

	/// <summary>
	/// See TimeSpanExtensions.ToFormattedString(string) for the format.
	/// </summary>
	public string ToFormattedString(string format)
	{
		return this.ToTimeSpan().ToFormattedString(format);
	}

	/// <summary>
	/// Hours, minutes and seconds with thousandths, e.g. "10:00:05.300".
	/// </summary>
	public override string ToString()
	{
		return this.ToFormattedString("h:mm:ss.fff");
	}
}
