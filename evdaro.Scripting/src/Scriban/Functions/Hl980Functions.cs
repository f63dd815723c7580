/*
 * Frames one line of display content as U+0002, line number, intensity value from GetHashCode,
 * content and a line feed.
 */
using evdaro.Communication.Display.TagHeuer;
using evdaro.Extensions;
using Scriban.Runtime;

namespace evdaro.Scripting.Scriban.Functions
{
  public class Hl980Functions : ScriptObject
  {
    public static string CreateProtocol(string content, int lineNr = 1, Hl980Intensity intensity = Hl980Intensity.Intensity100)
    {
      return $@"{'\u0002'}{lineNr}{intensity.GetHashCode()}{content}{'\n'}";
    }
  }
}
