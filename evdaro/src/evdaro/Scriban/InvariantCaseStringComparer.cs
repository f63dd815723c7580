namespace evdaro.Scriban;

/// <summary>
/// Compares names ignoring case by the invariant culture, so script lookups find "Bib", "bib"
/// and "BIB" alike.
/// </summary>
public class InvariantCaseStringComparer : IEqualityComparer<string>
{
	public bool Equals(string x, string y)
	{
		return StringComparer.InvariantCultureIgnoreCase.Equals(x, y);
	}

	public int GetHashCode(string obj)
	{
		return StringComparer.InvariantCultureIgnoreCase.GetHashCode(obj);
	}
}
