using System.Globalization;
using System.Windows;
using System.Windows.Markup;
using evdaro.Themes;

namespace evdaro.Wpf.Extensions;

public static class WindowExtensions
{
	/// <summary>
	/// Formats the window's bindings in the current culture.
	/// </summary>
	public static void SetLanguage(this Window window)
	{
		window.Language = XmlLanguage.GetLanguage(CultureInfo.CurrentCulture.IetfLanguageTag);
	}

	/// <summary>
	/// Gives the window the theme's resources: those of <paramref name="themeSource"/>'s theme
	/// (read on that window's thread), else of the current theme. The window may belong to
	/// another thread than the application.
	/// </summary>
	public static void SetTheme(this Window window, Window themeSource = null)
	{
		var theme = themeSource == null ? ThemeResources.Current : themeSource.Dispatcher.Invoke(() => ThemeResources.Of(themeSource));

		foreach (var old in window.Resources.MergedDictionaries.OfType<ThemeResources>().ToList())
			window.Resources.MergedDictionaries.Remove(old);

		window.Resources.MergedDictionaries.Add(new ThemeResources(theme));
	}
}
