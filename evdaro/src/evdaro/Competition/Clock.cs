namespace evdaro.Competition;

/// <summary>
/// The clock that competition times are read from: the local time of this computer.
/// </summary>
public static class Clock
{
	public static DateTime DateTimeNow => DateTime.Now;

	/// <summary>
	/// The time of day now.
	/// </summary>
	public static Time Now => Time.FromDateTime(DateTimeNow);
}
