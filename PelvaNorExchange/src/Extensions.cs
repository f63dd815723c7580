/// <summary>
/// Two string helpers. The first wraps string.Format so that it never throws. The second formats a
/// TimeSpan compactly by dropping leading zero units, and its nullable overload shows "--" when
/// there is no value.
/// </summary>
static class StringFormatExtensions
{
    public static string FormatSafe(this string format, params object[] args)
    {
        try
        {
            return string.Format(format, args);
        }
        catch (Exception)
        {
            // Any failure, such as a placeholder index beyond args, gives the raw format in
            // backticks instead of an exception.
            return "`" + format + "`";
        }
    }
}

static class TimeSpanExtensions
{
    public static string ToReadableString(this TimeSpan t, bool includeMilliseconds = true)
    {
        string s = "";

        // A unit appears once it or a larger unit is non-zero, and units are not zero-padded. For
        // example, 1 h 2 min 3 s 45 ms gives "1:2:3.045", 500 ms gives ".500", and zero or
        // negative spans give "".
        if (t.Days > 0)
            s += $"{t.Days}:";
        if (t.Days > 0 || t.Hours > 0)
            s += $"{t.Hours}:";
        if (t.Days > 0 || t.Hours > 0 || t.Minutes > 0)
            s += $"{t.Minutes}:";
        if (t.Days > 0 || t.Hours > 0 || t.Minutes > 0 || t.Seconds > 0)
            s += $"{t.Seconds}";
        if (includeMilliseconds)
        {
            if (t.Days > 0 || t.Hours > 0 || t.Minutes > 0 || t.Seconds > 0 || t.Milliseconds > 0) s += $".{t.Milliseconds:000}";
        }

        return s;
    }

    public static string ToReadableString(this TimeSpan? t)
    {
        if (t.HasValue) return t.Value.ToReadableString();
        return "--";
    }

}
