using System.Windows;
using System.Windows.Threading;

namespace evdaro.Wpf.Application;

/// <summary>
/// Shows exceptions that nothing caught, with the licence line the program last set, and logs
/// them to the default log.
/// </summary>
public static class ExceptionHandler
{
	public static string LicenseInformation { get; set; }

	internal static void Attach(System.Windows.Application application)
	{
		application.DispatcherUnhandledException += OnDispatcherUnhandledException;
		AppDomain.CurrentDomain.UnhandledException += (sender, e) => Report(e.ExceptionObject as Exception);
	}

	private static void OnDispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
	{
		Report(e.Exception);
		// The program goes on after the message.
		e.Handled = true;
	}

	private static void Report(Exception exception)
	{
		if (exception == null)
			return;

		evdaro.Logging.Logging.Default?.Log(exception, "Unhandled exception");

		var text = exception.Message;
		if (!string.IsNullOrEmpty(LicenseInformation))
			text += Environment.NewLine + Environment.NewLine + LicenseInformation;

		MessageBox.Show(text + Environment.NewLine + Environment.NewLine + exception, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
	}
}
