/*
 * Builds text fragments for Mled display lines from Scriban scripts: color markers come from
 * FdsMledLine, and CreateProtocol wraps finished content into one framed line.
 */
using evdaro.Communication.Display.Mled;
using evdaro.Extensions;
using Scriban.Runtime;
using System;

namespace evdaro.Scripting.Scriban.Functions
{
  public class FdsMledFunctions : ScriptObject
  {
    public static string FillColor(MledColor color)
    {
      return FdsMledLine.FillColor(color);
    }

    public static string FillColor(string color)
    {
      // Enum.TryParse matches case-sensitively; names it rejects fall back to Green.
      if (!Enum.TryParse(color, out MledColor c))
      {
        c = MledColor.Green;
      }
      return FdsMledLine.FillColor(c);
    }

    public static string Color(MledColor color)
    {
      return StartColor(color);
    }

    public static string Color(string color)
    {
      return StartColor(color);
    }

    public static string StartColor(MledColor color)
    {
      return FdsMledLine.StartColor(color);
    }

    public static string StartColor(string color)
    {
      if (!Enum.TryParse(color, out MledColor c))
      {
        c = MledColor.Green;
      }
      return FdsMledLine.StartColor(c);
    }

    public static string EndColor()
    {
      return FdsMledLine.EndColor();
    }

    public static string FormatPelvaNorField(string fieldContent, int? length = null, TextAlignment alignment = TextAlignment.Left, MledColor? color = null)
    {
      string result = "";
      if (color != null)
      {
        result += StartColor(color.Value);
      }

      // Only the start color marker is added here; closing it with EndColor is left to the caller.
      if (length != null)
      {
        result += fieldContent.TrimPad(length.Value, alignment);
      }
      else
      {
        result += fieldContent;
      }

      return result;
    }

    public static string CreateProtocol(string content, int lineNr = 1, MledBrightness brightness = MledBrightness.Brightness100)
    {
      // The frame is U+0002, the line number, the brightness value from GetHashCode, the content
      // and a line feed.
      return $@"{'\u0002'}{lineNr}{brightness.GetHashCode()}{content}{'\n'}";
    }

  }
}
