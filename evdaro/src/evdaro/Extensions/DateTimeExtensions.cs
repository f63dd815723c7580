namespace evdaro.Extensions;

public static class DateTimeExtensions
{
	/// <summary>
	/// A DateTimeOffset gives its local date and time. Text is read as a date and time, or else
	/// as a time of day on today's date; times and numbers (seconds) are placed on today's date.
	/// Anything else gives null.
	/// </summary>
	public static DateTime? ToDateTime(object obj)
	{
		if (obj is DateTime dt)
			return dt;

		return obj.ToDateTimeOffset()?.DateTime;
	}

	/// <summary>
	/// .NET's date and time format, in the current culture.
	/// </summary>
	public static string ToFormattedString(this DateTime dateTime, string format)
	{
		return dateTime.ToString(format);
	}
}
