/*
 * Builds encapsulated lines for Microgate text and graphics displays from Scriban scripts, through
 * MicroTabAlphaLine and MicroTabGraphLine.
 */
using evdaro.Communication.Display.Microgate;
using Scriban.Runtime;

namespace evdaro.Scripting.Scriban.Functions
{
  public class MicrotabFunctions : ScriptObject
  {
    public static string CreateAlphaStringProtocol(Object row, int colIndex, string content)
    {
      int rowAlpha = 1;
      if (row is string)
      {
        // Only the first character of a string row is used; an empty string throws.
        row = ((string)row)[0];
      }

      if (row is char)
      {
        char rowChar = (char)row;
        // Letters count from 'A' as 1, so 'C' gives 3; a row of any other type keeps row 1.
        rowAlpha = (rowChar - 65) + 1;
      }
      else if (row is int)
      {
        int rowInt = (int)row;
        rowAlpha = rowInt; 
      }

      var alphaLine = MicroTabAlphaLine.CreateString(null, rowAlpha, colIndex, content);
      return alphaLine.GetEncapsuledLine();
    }
    
    public static string CreateGraphStringProtocol(int x, int y, string content, MicroTabGraphFonts font = MicroTabGraphFonts.ArialRounded40, MicroTabGraphAlignments alignment = MicroTabGraphAlignments.Left)
    {
      var line = new MicroTabGraphLine(null, x, y, content, font, alignment);
      return line.GetEncapsuledLine();
    }
  }
}
