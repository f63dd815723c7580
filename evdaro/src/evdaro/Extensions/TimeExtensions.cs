/*
 * Turns a TimeSpan into a Time of the same seconds; null stays null.
 */
using evdaro.Competition;

namespace evdaro.Extensions;

public static class TimeExtensions
{
	public static Time ToTime(this TimeSpan timeSpan)
	{
		// Decimal division keeps the sub-second ticks, e.g. 15,000,000 ticks give 1.5.
		return Time.FromSeconds(timeSpan.Ticks / (decimal)TimeSpan.TicksPerSecond);
	}

	/// <summary>
	/// Null gives null.
	/// </summary>
	public static Time ToTime(this TimeSpan? timeSpan)
	{
		return timeSpan?.ToTime();
	}
}
