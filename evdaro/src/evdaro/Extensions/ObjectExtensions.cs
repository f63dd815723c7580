using System.Text.Json;
using evdaro.Competition;

namespace evdaro.Extensions;

public static class ObjectExtensions
{
	/// <summary>
	/// A copy that shares nothing with the original, made by writing it to JSON and reading it
	/// back as the original's own type, as the settings files are written (System.Text.Json: a
	/// TypeConverter does not turn an object into its type name, and [JsonIgnore] holds).
	/// </summary>
	public static T DeepCopy<T>(this T obj)
	{
		var json = JsonSerializer.Serialize(obj, obj.GetType());
		return (T)JsonSerializer.Deserialize(json, obj.GetType());
	}

	/// <summary>
	/// Converts as TimeSpanExtensions.ToTimeSpan(object) does; null when that gives null.
	/// </summary>
	public static Time ToTime(this object obj)
	{
		if (obj is Time time)
			return time;

		return obj.ToTimeSpan()?.ToTime();
	}

	/// <summary>
	/// A DateTime keeps its date; text with a date is read as a date and time, other text as a
	/// time of day, and numbers are seconds since midnight; times of day are placed on today's
	/// local date. Anything else gives null.
	/// </summary>
	public static DateTimeOffset? ToDateTimeOffset(this object obj)
	{
		switch (obj)
		{
			case DateTimeOffset dto:
				return dto;
			case DateTime dt:
				return new DateTimeOffset(dt);
			case string text when text.Contains('-') && DateTimeOffset.TryParse(text, out var parsed):
				return parsed;
		}

		if (obj is string s)
		{
			try
			{
				return Time.ParseTimeOfDay(s.Replace(",", ".")).ToDateTimeOffset();
			}
			catch (FormatException)
			{
				return null;
			}
		}

		return obj.ToTime()?.ToDateTimeOffset();
	}

	public static T GetEnum<T>(this object obj) where T : struct, Enum
	{
		return (T)obj.GetEnum(typeof(T));
	}

	/// <summary>
	/// Names are read ignoring case and numbers give the member of that value; null gives the
	/// enum's zero value. An unknown name throws an ArgumentException.
	/// </summary>
	public static object GetEnum(this object obj, Type enumType)
	{
		if (obj is string name)
			return Enum.Parse(enumType, name, true);

		return Enum.ToObject(enumType, Convert.ToInt64(obj));
	}
}
