using System.Windows;
using evdaro.Wpf.Windows;

namespace evdaro.Wpf.Extensions;

public static class WpfObjectExtensions
{
	/// <summary>
	/// The object cast to T.
	/// </summary>
	public static T To<T>(this object obj)
	{
		return (T)obj;
	}

	public static void CopyToClipboard(this string text)
	{
		Clipboard.SetText(text ?? "");
	}

	/// <summary>
	/// Opens a window that edits the object's settings (its public read-write properties).
	/// With onlyEdit each change goes to the object at once and the window only closes; otherwise
	/// the window has OK and Cancel, and Cancel puts the values back.
	/// </summary>
	public static bool? ShowSettingsWindow(this object settings, string title = null, bool onlyEdit = false, Window owner = null)
	{
		return new SettingsWindow(settings, title, onlyEdit)
		{
			Owner = owner,
			WindowStartupLocation = owner == null ? WindowStartupLocation.CenterScreen : WindowStartupLocation.CenterOwner,
		}.ShowDialog();
	}
}
