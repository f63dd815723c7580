/*
 * Converts, formats and fetches values for Scriban scripts through extension methods on object and
 * string. Format and FormatPelvaNor inspect the runtime type, hand dates and times to
 * DateTimeFunctions and TimeSpanFunctions, and fall back to ToString. ToSeconds and ToNumber turn
 * times into seconds and numbers into plain doubles. Formatting errors come back as the returned
 * text rather than as exceptions. HttpGet fetches a URL and wraps the status and the parsed JSON
 * in an HttpResponse.
 */
using evdaro.Competition;
using evdaro.Extensions;
using Newtonsoft.Json;
using System.Globalization;

namespace evdaro.Scripting.Scriban.Functions
{
  public static class BaseFunctions
  {
    public static string TrimPad(this string text, int length, TextAlignment alignment = TextAlignment.Left)
    {
      return StringExtensions.TrimPad(text, length, alignment, ' ');
    }

    public static string FormatPelvaNor(this object obj, string pelvaNorFormat)
    {
      try
      {
        if (obj == null)
          return "";

        // Strings and numbers are converted to a time first, so they can reach the TimeSpan branch
        // below.
        if (obj is string)
          obj = ((string)obj).ToTimeSpan();

        if (obj is int)
          obj = ((int)obj).ToTimeSpan();

        if (obj is long)
          obj = ((long)obj).ToTimeSpan();

        if (obj is double)
          obj = ((double)obj).ToTimeSpan();

        if (obj is DateTime)
        {
          var dateTime = (DateTime)obj;
          return DateTimeFunctions.FormatPelvaNor(dateTime, pelvaNorFormat);
        }

        if (obj is TimeSpan)
        {
          var timespan = (TimeSpan)obj;
          return TimeSpanFunctions.FormatPelvaNor(timespan, pelvaNorFormat);
        }

        if (obj is DateTimeOffset)
        {
          var dateTimeOffset = (DateTimeOffset)obj;
          return DateTimeFunctions.FormatPelvaNor(dateTimeOffset, pelvaNorFormat);
        }
      }
      catch (Exception ex)
      {
        // The exception message becomes the output text.
        return ex.Message;
      }

      return obj?.ToString() ?? "";
    }

    public static string Format(this object obj, string format, string? cultureInfoName = null)
    {
      CultureInfo? ci = null;
      try
      {
        if (obj == null)
          return "";

        // An empty or null culture name leaves ci null, which the formatting calls below treat as
        // the current culture; an unknown name throws, and the catch returns its message.
        ci = cultureInfoName.IsNotNullOrEmpty() ? new CultureInfo(cultureInfoName!) : null;

        if (obj is DateTime)
        {
          var dt = (DateTime)obj;
          return DateTimeFunctions.Format(dt, format, ci);
        }

        if (obj is DateTimeOffset)
        {
          var dto = (DateTimeOffset)obj;
          return DateTimeFunctions.Format(dto, format, ci);
        }

        if (obj is TimeSpan)
        {
          var ts = (TimeSpan)obj;
          return TimeSpanFunctions.Format(ts, format, ci);
        }

        if (obj is int)
        {
          return ((int)obj).ToString(format, ci);
        }

        if (obj is double)
        {
          return ((double)obj).ToString(format, ci);
        }

        if (obj is decimal)
        {
          return ((decimal)obj).ToString(format, ci);
        }
      }
      catch (Exception ex)
      {
        return ex.Message;
      }

      // Types without a branch, such as long or string, fall back to ToString.
      return obj?.ToString() ?? "";
    }

    public static string FormatRuntime(this TimeSpan? timespan, Precision precision)
    {
      return TimeSpanFunctions.FormatRuntime(timespan, precision);
    }

    public static TimeSpan? ToTimeSpan(this object obj)
    {
      return TimeSpanFunctions.Parse(obj);
    }

    public static DateTime? ToDateTime(this object obj)
    {
      return DateTimeFunctions.Parse(obj);
    }

    public static double? ToSeconds(this object obj)
    {
      // A date counts seconds since midnight; e.g. 14:30:05 gives 52205.
      if (obj is DateTime)
      {
        var dt = (DateTime)obj;
        return dt.TimeOfDay.TotalSeconds;
      }
      else if (obj is DateTimeOffset)
      {
        var dto = (DateTimeOffset)obj;
        return dto.TimeOfDay.TotalSeconds;
      }
      else if (obj is TimeSpan)
      {
        var ts = (TimeSpan)obj;
        return ts.TotalSeconds;
      }

      else if (obj is string)
      {
        // Comma decimal separators become dots before parsing, so "1,5" is read as "1.5".
        string stringTime = ((string)obj).Replace(",", ".");
        return Time.ParseRuntime(stringTime).ToTimeSpan().ToSeconds();
      }
      else if (obj is int)
      {
        int intValue = (int)obj;
        return intValue;
      }
      else if (obj is long)
      {
        long longValue = (long)obj;
        return longValue;
      }
      else if (obj is double)
      {
        double value = (double)obj;
        return value;
      }

      // Other types, null included, give null.
      return null;
    }

    public static double? ToNumber(this object obj)
    {
      if (obj is DateTime)
      {
        var dt = (DateTime)obj;
        return dt.TimeOfDay.TotalSeconds;
      }
      else if (obj is DateTimeOffset)
      {
        var dto = (DateTimeOffset)obj;
        return dto.TimeOfDay.TotalSeconds;
      }
      else if (obj is TimeSpan)
      {
        var ts = (TimeSpan)obj;
        return ts.TotalSeconds;
      }
      else if (obj is string)
      {
        var stringValue = (string)obj;
        // Parsing uses the current culture; text that does not parse gives 0, unlike unsupported
        // types, which give null.
        if (double.TryParse(stringValue, out double number))
        {
          return number;
        }
        else
        {
          return 0;
        }
      }
      else if (obj is int)
      {
        int intValue = (int)obj;
        return intValue;
      }
      else if (obj is long)
      {
        long longValue = (long)obj;
        return longValue;
      }
      else if (obj is double)
      {
        double value = (double)obj;
        return value;
      }

      return null;
    }

    public static HttpResponse? HttpGet(this string url)
    {
      HttpResponse? httpResponse = new HttpResponse();
      httpResponse.Url = url;

      // A new HttpClient is created and disposed on each call, and .Result blocks until the
      // response and body arrive; network failures surface as exceptions.
      using (HttpClient client = new HttpClient())
      {
        HttpResponseMessage? responseMessage = client.GetAsync(url).Result;
        // The body is read for every status but parsed as JSON only on success; otherwise Response
        // stays null.
        string? responseContent = responseMessage.Content.ReadAsStringAsync().Result;

        httpResponse.StatusCode = (int)responseMessage.StatusCode;
        if (responseMessage.IsSuccessStatusCode)
        {
          httpResponse.Response = JsonConvert.DeserializeObject(responseContent);
        }
        return httpResponse;
      }
    }

    public static string RemoveAccents(this string str)
    {
      return StringFunctions.RemoveAccents(str);
    }

    public static CultureInfo GetDefaultCultureInfo()
    {
      // Returns the culture of the current thread.
      return CultureInfo.CurrentCulture;
    }
  }

  /// <summary>
  /// Result of HttpGet: the requested URL, the numeric status and the parsed body.
  /// </summary>
  public class HttpResponse
  {
    public string Url { get; set; }
    public dynamic? Response { get; set; }
    public int StatusCode { get; set; }
    /// <summary>
    /// Only status 200 counts as valid, so another success code such as 201 gives false even when
    /// Response is set.
    /// </summary>
    public bool IsValid => StatusCode == 200;
  }
}
