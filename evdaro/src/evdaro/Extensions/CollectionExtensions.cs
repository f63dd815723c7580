namespace evdaro.Extensions;

public static class CollectionExtensions
{
	public static void ForEach<T>(this IEnumerable<T> items, Action<T> action)
	{
		foreach (var item in items)
			action(item);
	}

	/// <summary>
	/// Moves the item one place up (towards the start) or down. An item at that end, or one not
	/// in the list, stays where it is.
	/// </summary>
	public static void Move<T>(this IList<T> list, T item, bool up)
	{
		var index = list.IndexOf(item);
		var target = up ? index - 1 : index + 1;
		if (index < 0 || target < 0 || target >= list.Count)
			return;

		list.RemoveAt(index);
		list.Insert(target, item);
	}
}
