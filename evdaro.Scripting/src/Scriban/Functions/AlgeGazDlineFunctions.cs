/*
 * Formats times and result lines into fixed-width text for a display protocol, for use from
 * Scriban scripts. Time values go through FormatTimeSpan, which builds an eight-character clock
 * part and a four-character fraction part. FormatDateTime, FormatDate, FormatDateTimeOffset and
 * Format reduce their input to a time of day or a TimeSpan and reuse it. CreateProtocol joins
 * already formatted fields into one line ending in a carriage return.
 */
using evdaro.Communication.Display.Alge;
using evdaro.Competition;
using evdaro.Extensions;
using Scriban.Runtime;

namespace evdaro.Scripting.Scriban.Functions
{
  public class AlgeGazDlineFunctions : ScriptObject
  {
    public static string FormatPelvaNor(object obj, string pelvaNorFormat)
    {
      try
      {
        // A DateTime keeps only its time of day, so it takes the TimeSpan path below.
        if (obj is DateTime)
        {
          obj = ((DateTime)obj).TimeOfDay;
        }

        if (obj is TimeSpan)
        {
          var timespan = (TimeSpan)obj;
          var result = TimeSpanFunctions.FormatPelvaNor(timespan, pelvaNorFormat);
          var padCounter = 0;
          // Each 'k' in the format shortens the trailing padding: no 'k' adds four spaces, one
          // adds two, two add one, and more add none.
          for (var i = 0; i < pelvaNorFormat.Length; i++)
          {
            if (pelvaNorFormat[i] == 'k') padCounter++;
          }

          if (padCounter == 0) result += "    ";
          else if (padCounter == 1) result += "  ";
          else if (padCounter == 2) result += " ";

          // Left-pads to at least 12 characters; a longer result is returned as it is.
          while (result.Length < 12)
          {
            result = " " + result;
          }

          return result;
        }
        else
        {
          return obj?.ToString() ?? "            ";
        }
      }
      catch (Exception ex)
      {
        // Any exception becomes the returned text, so its message shows where the formatted value
        // would be.
        return ex.Message;
      }
    }

    /// <summary>
    /// A null time gives an empty string instead of the runtime format.
    /// </summary>
    public static string FormatHoursAsMinutes(TimeSpan? timespan, Precision precision) => timespan.HasValue ? timespan.ToRuntimeString(precision) : "";


    public static string FormatTime(object obj, Precision precision, bool showLeadingZeros = false)
    {
      return Format(obj, precision, showLeadingZeros);
    }

    public static string Format(object obj, Precision precision, bool showLeadingZeros = false)
    {
      // ToTimeSpan yields a TimeSpan or null, so a value it cannot convert ends with an empty
      // string.
      obj = BaseFunctions.ToTimeSpan(obj);
      if (obj is TimeSpan)
      {
        var ts = (TimeSpan)obj;
        return FormatTimeSpan(ts, precision, showLeadingZeros);
      }
      else if (obj is DateTime)
      {
        var dateTime = (DateTime)obj;
        return FormatDateTime(dateTime, precision, showLeadingZeros);
      }
      else if (obj is DateTime)
      {
        var dateTime = (DateTime)obj;
        return FormatDateTimeOffset(dateTime, precision, showLeadingZeros);
      }

      return "";
    }

    public static string FormatTimeSpan(TimeSpan? timespan, Precision precision, bool showLeadingZeros = false)
    {
      if (precision > Precision.Ten_Thousands) // Max limit
        precision = Precision.Ten_Thousands;

      // A null time gives 13 spaces.
      if (timespan == null)
        return "             ";

      string pad = showLeadingZeros ? "0" : " ";
      string cp = showLeadingZeros ? ":" : " ";
      var s = "";
      // Each branch yields eight characters for times under 100 hours and fills absent hour and
      // minute places with pad and cp; e.g. 1:05:07 gives " 1:05:07", and 5:07 gives "    5:07",
      // or "00:05:07" with leading zeros.
      if (timespan.Value.Hours > 9)
      {
        s += $"{timespan.Value.Hours}:{timespan.Value.Minutes:00}:{timespan.Value.Seconds:00}";
      }
      else if (timespan.Value.Hours > 0)
      {
        s += $"{pad}{timespan.Value.Hours}:{timespan.Value.Minutes:00}:{timespan.Value.Seconds:00}";
      }
      else if (timespan.Value.Minutes > 9)
      {
        s += $"{pad}{pad}{cp}{timespan.Value.Minutes}:{timespan.Value.Seconds:00}";
      }
      else if (timespan.Value.Minutes > 0)
      {
        s += $"{pad}{pad}{cp}{pad}{timespan.Value.Minutes}:{timespan.Value.Seconds:00}";
      }
      else if (timespan.Value.Seconds > 9)
      {
        s += $"{pad}{pad}{cp}{pad}{pad}{cp}{timespan.Value.Seconds:00}";
      }
      else s += $"{pad}{pad}{cp}{pad}{pad}{cp}{pad}{timespan.Value.Seconds}";

      if (precision > Precision.Full)
      {
        // Ticks divided by 1000 count ten-thousandths of a second, and % 10000 keeps the part
        // below one second; e.g. 83.4567 s gives 4567.
        var tenThousandths = Math.Abs((int)((timespan.Value.Ticks / (10000 / 10)) % 10000));
        // Dividing by 10^(4 - digits) keeps the first (int)precision digits, truncated and
        // zero-padded to that width; with two digits, 4567 becomes ".45".
        s += "." + ((int)(tenThousandths / Math.Pow(10, 4 - (int)precision))).ToString("".PadRight((int)precision, '0'));
        // Padding brings the fraction part to four characters, so the string stays 12 wide; for
        // Ten_Thousands the last character is cut instead.
        if (precision == Precision.Tenths)
          s += "  ";
        else if (precision == Precision.Hundredths)
          s += " ";
        else if (precision == Precision.Ten_Thousands)
          s = s.Substring(0, s.Length - 1);
      }
      else
      {
        s += "    ";
      }

      return s;
    }

    public static string FormatDateTimeOffset(DateTimeOffset? dateTime, Precision precision, bool showLeadingZeros = false)
    {
      return FormatTimeSpan(dateTime?.TimeOfDay, precision, showLeadingZeros);
    }

    public static string FormatDate(DateTime? dateTime, Precision precision, bool showLeadingZeros = false)
    {
      return FormatDateTime(dateTime, precision, showLeadingZeros);
    }

    public static string FormatDateTime(DateTime? dateTime, Precision precision, bool showLeadingZeros = false)
    {
      return FormatTimeSpan(dateTime?.TimeOfDay, precision, showLeadingZeros);
    }

    public static string CreateProtocol(string address, string bib, string rank, string time)
    {
      // Only the first character of address is passed on; an empty address or a single space
      // passes null.
      char? chr = (address?.Length > 0 && address != " ") ? address[0] : null;

      // Rank goes before bib in this call, unlike the parameter order of this method.
      return AlgeGazDlineLine.GetString(chr, rank, bib, time) + "\r";
    }
  }
}
