/*
 * Holds one row of a JSON array as a dictionary keyed by lower-cased field names, and reads values
 * back with type conversion. The constructor pairs each array element with the field name at the
 * same index. Every getter lower-cases the requested name, so lookups ignore case.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Text.RegularExpressions;

using evdaro.Competition;
using evdaro.Logging;
using evdaro.Wpf;

namespace evdaro.PelvaNor.WebServer.Event;

public class FieldModel : NotifyPropertyChanged
{
	public Dictionary<string, object> Fields { get; set; } = [];

	public FieldModel()
	{
	}
	
	/// <summary>
	/// item must be a JSON array, and fields must hold at least as many names as it has elements,
	/// or the indexing throws.
	/// </summary>
	public FieldModel(JsonElement item, IList<string> fields)
	{
		this.Item = item;

		int idx = 0;
		foreach (var current in item.EnumerateArray().ToList())
		{
			// Nulls, objects and arrays are stored as null.
			object? value = null;
			switch (current.ValueKind)
			{
				case JsonValueKind.String:
					value = current.GetString();
					break;
				case JsonValueKind.Number:
					// Whole numbers that fit an int are stored as int and all others as double,
					// e.g. 7 becomes int and 7.5 becomes double.
					if (current.TryGetInt32(out var asInt))
						value = asInt;
					else if (current.TryGetDouble(out var asDouble))
						value = asDouble;
					
					break;
				case JsonValueKind.False:
					value = false;
					break;
				case JsonValueKind.True:
					value = true;
					break;
			}

			AddField(fields[idx], value);
			idx++;
		}
	}

	/// <summary>
	/// A bib stored as a string or a double yields 0.
	/// </summary>
	public virtual int Bib => this.Get<int>("bib", 0);

	public T Get<T>(string fieldName, T defaultValue)
	{
		if (fieldName == null)
			return defaultValue;
		
		// The pattern match needs the exact stored type: an int value asked for as long or double
		// returns the default.
		if (this.Fields.TryGetValue(fieldName.ToLower(), out var value) && value is T t)
			return t;

		return defaultValue;
	}

	public string GetString(string fieldName, string defaultValue)
	{
		if (this.Fields.TryGetValue(fieldName.ToLower(), out var value))
		{
			if (value is string s)
				return s;
			if (value == null)
				return defaultValue;

			// Numbers and booleans fall back to ToString, which for doubles follows the current
			// culture.
			return value.ToString();
		}

		return defaultValue;
	}

	public bool GetBoolean(string fieldName)
	{
		if (this.Fields.TryGetValue(fieldName.ToLower(), out var value))
		{
			if (value is bool b)
				return b;
			if (value is string s)
				return s.Equals("true", StringComparison.CurrentCultureIgnoreCase) || s.Equals("1");
			// Positive numbers are true; zero and negatives are false.
			if (value is int i)
				return i > 0;
			if (value is double d)
				return d > 0;
			return false;
		}
		
		return false;
	}

  /// <summary>
  /// Matches a date, a 24-hour time with seconds and an optional fraction of up to four digits; it
  /// has no anchors, so it can match inside a longer string.
  /// </summary>
  private Regex regexDateTime = new Regex(@"([0-9]{4})-(0[1-9]|1[0-2])-(0[1-9]|[1-2][0-9]|3[0-1]) (0[0-9]|1[0-9]|2[0-3]):([0-5][0-9]):([0-5][0-9])\.?([0-9]{0,4})");

  public DateTimeOffset? GetDateTimeOffset(string fieldName, DateTimeOffset? defaultValue)
	{
    // Numeric values count as seconds after midnight on today's local date.
    DateTimeOffset now = DateTimeOffset.Now;

    if (this.Fields.TryGetValue(fieldName.ToLower(), out var value))
		{
			if (value is string s)
			{
				// Full timestamps go to DateTimeOffset.Parse; any other string is read as a time
				// of day by Time.ParseTimeOfDay.
				if (this.regexDateTime.Match(s).Success)
					return DateTimeOffset.Parse(s);
				else
					return Time.ParseTimeOfDay(s).ToDateTimeOffset();
			}

      if (value is double numberAsSeconds)
			{
        TimeSpan time = System.TimeSpan.FromSeconds(numberAsSeconds);
        // Only the time-of-day parts are kept: 90061 seconds (1 day, 1:01:01) gives 01:01:01 today
        // and drops the whole day.
        return new DateTimeOffset(new DateTime(now.Year, now.Month, now.Day, time.Hours ,time.Minutes, time.Seconds, time.Milliseconds));
			}

      if (value is int numberAsSecondsInt)
      {
        TimeSpan time = System.TimeSpan.FromSeconds(numberAsSecondsInt);
        return new DateTimeOffset(new DateTime(now.Year, now.Month, now.Day, time.Hours, time.Minutes, time.Seconds, time.Milliseconds));
      }
    }

		return defaultValue;
	}

	/// <summary>
	/// The array passed to the constructor, left at its default when the parameterless constructor
	/// is used.
	/// </summary>
	public JsonElement Item { get; }

	/// <summary>
	/// Keys are lower-cased to match the getters' lookups; a repeated key overwrites the earlier
	/// value.
	/// </summary>
	public void AddField(string key, object value)
	{
		this.Fields[key.ToLower()] = value;
	}
}
