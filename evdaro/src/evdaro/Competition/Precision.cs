namespace evdaro.Competition;

/// <summary>
/// How many digits of a second's fraction a time shows; the int value is that number of digits.
/// </summary>
public enum Precision
{
	Full = 0,
	Tenths = 1,
	Hundredths = 2,
	/// <summary>
	/// Another name for Hundredths.
	/// </summary>
	Hundreds = Hundredths,
	/// <summary>
	/// Thousandths (one in one thousand).
	/// </summary>
	OneTimerOneThousand = 3,
	Ten_Thousands = 4,
}
