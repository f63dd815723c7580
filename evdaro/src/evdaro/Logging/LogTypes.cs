namespace evdaro.Logging;

public enum LogTypes
{
	Verbose,
	Info,
	/// <summary>
	/// Another name for Info.
	/// </summary>
	Information = Info,
	Warning,
	Error,
}
