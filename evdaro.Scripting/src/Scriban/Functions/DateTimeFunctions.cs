/*
 * Extends Scriban's date functions with parsing, formatting and arithmetic on nullable DateTime
 * values. Formatting dispatches on DateTime or DateTimeOffset and returns an empty string for null
 * or any other type. The public Add and Subtract pick a private overload by the runtime type of b
 * and treat a missing operand as absent rather than as zero.
 */
using System.Globalization;
using evdaro.Extensions;
using Scriban.Runtime;

namespace evdaro.Scripting.Scriban.Functions
{
  public class DateTimeFunctions : global::Scriban.Functions.DateTimeFunctions
  {
    public static DateTime Now()
    {
      return DateTime.Now;
    }

    public static DateTime? Parse(object obj)
    {
      return DateTimeExtensions.ToDateTime(obj);
    }

    public static string Format(object? obj, string format, CultureInfo? ci = null)
    {
      if (obj == null)
        return "";

      if (obj is DateTime)
      {
        var dateTime = (DateTime)obj;
        return FormatDateTime(dateTime, format, ci);
      }

      if (obj is DateTimeOffset)
      {
        var dateTimeOffset = (DateTimeOffset)obj;
        return FormatDateTimeOffset(dateTimeOffset, format, ci);
      }

      return "";
    }

    public static string FormatDateTimeOffset(DateTimeOffset? dateTimeOffset, string format, CultureInfo? ci = null)
    {
      if (ci == null) ci = BaseFunctions.GetDefaultCultureInfo();
      // Formats the clock time held in DateTime, without the offset.
      return dateTimeOffset?.DateTime.ToString(format, ci) ?? "";
    }

    public static string FormatDateTime(DateTime? dateTime, string format, CultureInfo? ci = null)
    {
      // A null ci formats with the current culture.
      return dateTime?.ToString(format, ci) ?? "";
    }

    public static string FormatPelvaNor(object? obj, string pelvaNorFormat)
    {
      if (obj == null)
        return "";

      if (obj is DateTime)
      {
        return TimeSpanFunctions.FormatPelvaNor(((DateTime)obj).TimeOfDay, pelvaNorFormat);
      }
      else if (obj is DateTimeOffset)
      {
        return TimeSpanFunctions.FormatPelvaNor(((DateTimeOffset)obj).TimeOfDay, pelvaNorFormat);
      }

      return "";
    }

    /// <summary>
    /// A script sees one function per name, so this one takes b as a DateTime or a TimeSpan.
    /// </summary>
    public static DateTime? Add(DateTime? a, object b)
    {
      // A b that is neither a TimeSpan, a DateTime nor null makes the cast throw
      // InvalidCastException.
      return b is TimeSpan span ? Add(a, span) : Add(a, (DateTime?)b);
    }

    private static DateTime? Add(DateTime? a, DateTime? b)
    {
      if (a.HasValue && b.HasValue)
      {
        // Only b's time of day is added; e.g. 10:00 plus a DateTime at 01:30 on any date gives
        // 11:30 on a's date.
        return a.Value.Add(b.Value.TimeOfDay);
      }
      else if (a.HasValue)
      {
        return a.Value;
      }
      else if (b.HasValue)
      {
        // With a null, b is returned unchanged.
        return b.Value;
      }

      return null;
    }

    private static DateTime? Add(DateTime? a, TimeSpan? b)
    {
      if (a.HasValue && b.HasValue)
      {
        return a.Value.Add(b.Value);
      }
      else if (a.HasValue)
      {
        return a.Value;
      }

      // A null a gives null even when b has a value.
      return null;
    }

    /// <summary>
    /// A script sees one function per name, so this one takes b as a DateTime or a TimeSpan.
    /// </summary>
    public static object Subtract(DateTime? a, object b)
    {
      // The return type is object because the result is a DateTime for a TimeSpan b and a TimeSpan
      // for a DateTime b.
      return b is TimeSpan span ? Subtract(a, span) : Subtract(a, (DateTime?)b);
    }

    private static DateTime? Subtract(DateTime? a, TimeSpan? b)
    {
      if (a.HasValue && b.HasValue)
      {
        return a.Value.Subtract(b.Value);
      }
      else if (a.HasValue)
      {
        return a.Value;
      }

      return null;
    }

    private static TimeSpan? Subtract(DateTime? a, DateTime? b)
    {
      if (a.HasValue && b.HasValue)
      {
        // The full difference, dates included; e.g. 10:00 minus 08:30 on the same day gives 01:30.
        return a.Value - b.Value;
      }
      else if (a.HasValue)
      {
        // With b null, a's time of day is returned as the span.
        return a.Value.TimeOfDay;
      }

      return null;
    }
  }
}
