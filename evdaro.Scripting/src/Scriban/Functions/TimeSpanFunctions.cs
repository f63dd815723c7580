/*
 * Extends Scriban's time span functions with parsing, formatting in several styles and
 * null-tolerant arithmetic. String input has its commas turned into dots and goes through Time
 * parsing; other input goes to the shared ToTimeSpan conversion.
 */
using System.Globalization;
using evdaro.Competition;
using evdaro.Extensions;

namespace evdaro.Scripting.Scriban.Functions
{
  public class TimeSpanFunctions : global::Scriban.Functions.TimeSpanFunctions
  {
    public static TimeSpan? ParseTimeOfDay(object obj)
    {
      if (obj is string)
      {
        // Comma separators become dots, so "0,5" parses like "0.5".
        string stringTime = ((string)obj).Replace(",", ".");
        return Time.ParseTimeOfDay(stringTime).ToTimeSpan();
      }
      else
      {
        return Parse(obj);
      }
    }

    public static TimeSpan? ParseRuntime(object obj)
    {
      if (obj is string)
      {
        string stringTime = ((string)obj).Replace(",", ".");
        return Time.ParseRuntime(stringTime).ToTimeSpan();
      }
      else
      {
        return Parse(obj);
      }
    }

    public static TimeSpan? Parse(object obj)
    {
      return TimeSpanExtensions.ToTimeSpan(obj);
    }

    public static TimeSpan Now()
    {
      return DateTime.Now.TimeOfDay;
    }

    public static string FormatRuntime(TimeSpan? timespan, Precision precision)
    {
      return timespan.ToRuntimeString(precision);
    }

    public static string Format(TimeSpan? ts, string format, CultureInfo? ci = null)
    {
      if (ci == null) ci = BaseFunctions.GetDefaultCultureInfo();
      return ts?.ToFormattedString(format!);
    }

    public static string FormatPelvaNor(TimeSpan? ts, string pelvaNorFormat)
    {
      // A null time gives an empty string.
      return ts?.ToFormattedPelvaNorString(pelvaNorFormat) ?? "";
    }

    public static string FormatEvdaro(TimeSpan? ts, string evdaroFormat)
    {
      if (!ts.HasValue)
        return "";

      return ts.ToTime().ToFormattedString(evdaroFormat);
    }

    public static TimeSpan Add(TimeSpan? a, TimeSpan? b)
    {
      // A missing operand counts as zero; two nulls give TimeSpan.Zero.
      if (a.HasValue && b.HasValue)
      {
        return a.Value + b.Value;
      }
      else if (a.HasValue)
      {
        return a.Value;
      }
      else if (b.HasValue)
      {
        return b.Value;
      }

      return TimeSpan.Zero;
    }

    public static TimeSpan Subtract(TimeSpan? a, TimeSpan? b)
    {
      if (a.HasValue && b.HasValue)
      {
        return a.Value - b.Value;
      }
      else if (a.HasValue)
      {
        return a.Value;
      }
      else if (b.HasValue)
      {
        // With a null, the result is b negated; e.g. a b of 5 s gives -5 s.
        return TimeSpan.FromTicks(b.Value.Ticks * -1);
      }

      return TimeSpan.Zero;
    }
  }
}
