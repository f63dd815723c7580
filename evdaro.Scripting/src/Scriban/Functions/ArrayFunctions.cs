/*
 * Adds Scriban array helpers over ExpandoObject arrays: GetAtIndex is zero-based, GetAtPosition is
 * one-based, and both return null past the end.
 */
using Scriban.Runtime;
using System.Dynamic;

namespace evdaro.Scripting.Scriban.Functions
{
  public class ArrayFunctions : global::Scriban.Functions.ArrayFunctions
  { 
    public static ExpandoObject GetAtIndex(ExpandoObject[] arr, int index)
    {
      if (arr == null) return null;
      // A negative index skips nothing, so the first element is returned.
      return arr.Skip(index).FirstOrDefault();
    }

    public static ExpandoObject GetAtPosition(ExpandoObject[] arr, int position)
    {
      return arr.Skip(position - 1).FirstOrDefault();
    }

    public static int Count(ExpandoObject[] arr)
    {
      return arr.Count();
    }

    public static int Length(ExpandoObject[] arr)
    {
      return arr.Length;
    }

    public static ExpandoObject[] Take(ExpandoObject[] arr, int index, int count)
    {
      // Skip runs before Take, so an index past the end gives an empty array.
      return arr.Skip(index).Take(count).ToArray();
    }
  }
}
