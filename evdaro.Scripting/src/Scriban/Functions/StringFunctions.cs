/*
 * Adds accent removal and fixed-width trimming and padding to Scriban's string functions, both
 * delegating to evdaro extension methods.
 */
using evdaro.Extensions;

namespace evdaro.Scripting.Scriban.Functions
{
  public class StringFunctions : global::Scriban.Functions.StringFunctions
  {
    public static string RemoveAccents(string str)
    {
      return str.ToLatin();
    }

    public static string TrimPad(string text, int length, TextAlignment alignment = TextAlignment.Left)
    {
      return BaseFunctions.TrimPad(text, length, alignment);
    }
  }
}
