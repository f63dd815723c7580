using System.Windows;

namespace evdaro.Wpf.Extensions;

public static class ElementTaskExtensions
{
	/// <summary>
	/// Awaits the task with the element (the button or menu item that started it) disabled. Then
	/// onSuccess runs, or onError with the exception; without onError the exception is thrown on.
	/// </summary>
	public static async Task RunAsync(this Task task, FrameworkElement element, Action onSuccess = null, Action<Exception> onError = null)
	{
		element.IsEnabled = false;
		try
		{
			await task;
			onSuccess?.Invoke();
		}
		catch (Exception ex) when (onError != null)
		{
			onError(ex);
		}
		finally
		{
			element.IsEnabled = true;
		}
	}
}
