/*
 * Adds a Trim function to Scriban's math functions that cuts a number to a given count of decimal
 * places.
 */
using Scriban.Runtime;

namespace evdaro.Scripting.Scriban.Functions
{
  public class MathFunctions : global::Scriban.Functions.MathFunctions
  { 
    public static double Trim(object value, int precision = 0)
    {
      // Cuts toward zero; e.g. 3.14159 with precision 2 becomes 314.159, then 314, then 3.14, and
      // -2.7 with precision 0 gives -2.
      int power = (int)System.Math.Pow(10, precision); 
      if (precision == 0)
      {
        // Integers are returned as they are at any precision.
        if (value is int)
        {
          int intValue = (int)value;
          return intValue;
        } 
        else if (value is long)
        {
          long longValue = (long)value;
          return longValue;
        }
        else if (value is double)
        {
          double doubleValue = (double)value;
          return (int)doubleValue;
        }
        else if (value is decimal)
        {
          decimal decimalValue = (decimal)value;
          return (int)decimalValue;
        }
      }
      else
      {
        if (value is int)
        {
          int intValue = (int)value;
          return intValue;
        } 
        else if (value is long)
        {
          long longValue = (long)value;
          return longValue;
        }
        else if (value is double)
        {
          double doubleValue = (double)value;
          return (int)(doubleValue * power) / (double)power;
        }
        else if (value is decimal)
        {
          decimal decimalValue = (decimal)value;
          return (int)(decimalValue * power) / (double)power;
        }
      }

      // Other types, null and float included, give 0.
      return 0; 
    }
  }
}
