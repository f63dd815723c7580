using System.Globalization;
using System.Reflection;
using System.Windows;
using System.Windows.Markup;
using evdaro.Themes;
using evdaro.Wpf.Application;

namespace evdaro.Wpf.Extensions;

public static class ApplicationExtensions
{
	// Held for the program's lifetime: while it is, a second start finds it taken.
	private static Mutex singleInstanceMutex;

	public static void AttachExceptionHandler(this System.Windows.Application application)
	{
		ExceptionHandler.Attach(application);
	}

	/// <summary>
	/// False when the program is already running; this instance then says so and shuts down.
	/// </summary>
	public static bool EnsureIsSingleInstance(this System.Windows.Application application)
	{
		var name = Assembly.GetEntryAssembly()?.GetName().Name ?? application.GetType().FullName;
		singleInstanceMutex = new Mutex(true, $"Local\\{name}.SingleInstance", out var createdNew);
		if (createdNew)
			return true;

		MessageBox.Show($"{name} is already running.", name, MessageBoxButton.OK, MessageBoxImage.Information);
		application.Shutdown();
		return false;
	}

	/// <summary>
	/// Makes the locale (e.g. "de-DE") the culture of every thread and of every window's
	/// formatting; an empty locale keeps the system's. Call it once, before the first window.
	/// </summary>
	public static void SetLanguage(this System.Windows.Application application, string locale)
	{
		if (!string.IsNullOrEmpty(locale))
		{
			var culture = CultureInfo.GetCultureInfo(locale);
			CultureInfo.DefaultThreadCurrentCulture = culture;
			CultureInfo.DefaultThreadCurrentUICulture = culture;
			CultureInfo.CurrentCulture = culture;
			CultureInfo.CurrentUICulture = culture;
		}

		FrameworkElement.LanguageProperty.OverrideMetadata(typeof(FrameworkElement),
			new FrameworkPropertyMetadata(XmlLanguage.GetLanguage(CultureInfo.CurrentCulture.IetfLanguageTag)));
	}

	/// <summary>
	/// Puts the theme's resources into the application's resources; windows made afterwards take
	/// this theme too.
	/// </summary>
	public static void SetTheme(this System.Windows.Application application, Theme theme)
	{
		ThemeResources.Current = theme;
		application.Resources.MergedDictionaries.Add(new ThemeResources(theme));
	}
}
