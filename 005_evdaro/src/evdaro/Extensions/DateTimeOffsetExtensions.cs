using evdaro.Competition;

namespace evdaro.Extensions;

public static class DateTimeOffsetExtensions
{
	/// <summary>
	/// The time of day, as its clock shows it.
	/// </summary>
	public static Time ToTime(this DateTimeOffset dateTimeOffset)
	{
		return Time.FromDateTime(dateTimeOffset.DateTime);
	}
}
