using System.Globalization;
using System.Text;

namespace evdaro.Extensions;

public static class StringExtensions
{
	public static bool IsNullOrEmpty(this string text)
	{
		return string.IsNullOrEmpty(text);
	}

	public static bool IsNotNullOrEmpty(this string text)
	{
		return !string.IsNullOrEmpty(text);
	}

	/// <summary>
	/// Appends the ending unless the text already ends with it, e.g. "http://host" with "/" gives
	/// "http://host/".
	/// </summary>
	public static string WithEnding(this string text, string ending)
	{
		return text.EndsWith(ending) ? text : text + ending;
	}

	/// <summary>
	/// string.Format with the text as the format.
	/// </summary>
	public static string Format(this string format, params object[] args)
	{
		return string.Format(format, args);
	}

	/// <summary>
	/// Gives exactly length characters: longer text is cut at the end, shorter text is padded with
	/// padChar on the right (Left), on the left (Right) or on both sides (Center, the odd one on
	/// the right). Null counts as empty text.
	/// </summary>
	public static string TrimPad(this string text, int length, TextAlignment alignment, char padChar = ' ')
	{
		text ??= "";
		if (text.Length >= length)
			return text.Substring(0, length);

		switch (alignment)
		{
			case TextAlignment.Right:
				return text.PadLeft(length, padChar);
			case TextAlignment.Center:
				var left = (length - text.Length) / 2;
				return text.PadLeft(text.Length + left, padChar).PadRight(length, padChar);
			default:
				return text.PadRight(length, padChar);
		}
	}

	private static readonly Dictionary<char, string> _latinLetters = new()
	{
		['ß'] = "ss", ['Æ'] = "AE", ['æ'] = "ae", ['Œ'] = "OE", ['œ'] = "oe", ['Ø'] = "O", ['ø'] = "o",
		['Ł'] = "L", ['ł'] = "l", ['Đ'] = "D", ['đ'] = "d", ['Þ'] = "Th", ['þ'] = "th", ['ı'] = "i",
	};

	/// <summary>
	/// Drops accent marks ("Zażółć" gives "Zazolc") and writes letters that have none as Latin
	/// letters ("ß" gives "ss").
	/// </summary>
	public static string ToLatin(this string text)
	{
		if (text == null)
			return null;

		var result = new StringBuilder(text.Length);
		foreach (var c in text.Normalize(NormalizationForm.FormD))
		{
			if (CharUnicodeInfo.GetUnicodeCategory(c) == UnicodeCategory.NonSpacingMark)
				continue;

			if (_latinLetters.TryGetValue(c, out var latin))
				result.Append(latin);
			else
				result.Append(c);
		}

		return result.ToString().Normalize(NormalizationForm.FormC);
	}
}
