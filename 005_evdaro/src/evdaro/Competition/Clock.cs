namespace evdaro.Competition;

/// <summary>
/// The clock that competition times are read from: the local time of this computer.
/// </summary>
public static class Clock
{
	public static DateTime DateTimeNow => DateTime.Now;
}
