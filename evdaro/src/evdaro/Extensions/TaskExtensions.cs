namespace evdaro.Extensions;

public static class TaskExtensions
{
	/// <summary>
	/// Runs <paramref name="action"/> between <paramref name="before"/> and <paramref name="after"/>;
	/// after runs also when the action throws.
	/// </summary>
	public static async Task RunAsync(Func<Task> action, Action before, Action after)
	{
		before();
		try
		{
			await action();
		}
		finally
		{
			after();
		}
	}
}
