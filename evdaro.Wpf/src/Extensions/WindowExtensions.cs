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
	/// Gives the window the resources of the application's theme, built on the window's own
	/// thread, which may be another than the application's. Every window has that theme, so
	/// <paramref name="themeSource"/>'s is the same.
	/// </summary>
	public static void SetTheme(this Window window, Window themeSource = null)
	{
		window.Resources.MergedDictionaries.Add(new ThemeResources(ThemeResources.Current));
	}
}
