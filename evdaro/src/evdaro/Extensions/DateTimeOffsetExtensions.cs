namespace evdaro.Extensions;

/// <summary>
/// JintScript hands this type to its scripts as extension methods.
/// </summary>
public static class DateTimeOffsetExtensions
{
}
