namespace evdaro.Extensions;

public static class RandomExtensions
{
	/// <summary>
	/// A random whole number from min to max, both included.
	/// </summary>
	public static int Get(int min, int max)
	{
		return Random.Shared.Next(min, max + 1);
	}
}
