using System.Globalization;

namespace evdaro.Competition;

/// <summary>
/// A competitor's bib number. Two bibs of the same number are equal (==), as the photofinish
/// results compare them.
/// </summary>
public record Bib
{
	public int BibInteger { get; set; }

	/// <summary>
	/// Gives null for text that is empty or not a whole number, e.g. " 12 " gives 12 and "A1" null.
	/// </summary>
	public static Bib FromString(string text)
	{
		if (int.TryParse(text?.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out var bib))
			return new Bib { BibInteger = bib };

		return null;
	}

	public override string ToString()
	{
		return this.BibInteger.ToString(CultureInfo.InvariantCulture);
	}
}
