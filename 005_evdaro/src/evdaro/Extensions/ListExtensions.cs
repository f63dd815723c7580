namespace evdaro.Extensions;

public static class ListExtensions
{
	/// <summary>
	/// Puts the items into a random order, in place (Fisher-Yates).
	/// </summary>
	public static void Shuffle<T>(this IList<T> list)
	{
		for (var i = list.Count - 1; i > 0; i--)
		{
			var j = Random.Shared.Next(i + 1);
			(list[i], list[j]) = (list[j], list[i]);
		}
	}
}
