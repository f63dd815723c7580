using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace evdaro.Themes;

/// <summary>
/// The resources a theme gives the program: the title bar brushes of an active window
/// ("ActiveTheme.*") and of an inactive one ("InActiveTheme.&lt;theme&gt;.*"), and the "SlideIn"
/// storyboard that fades a list in when its data changes. Each window that sets its theme gets
/// its own instance, built on its own thread.
/// </summary>
public class ThemeResources : ResourceDictionary
{
	/// <summary>
	/// The application's theme, which every window takes.
	/// </summary>
	public static Theme Current { get; set; } = Theme.Castlight;

	public ThemeResources(Theme theme)
	{
		Add("ActiveTheme.BlackBackgroundBrush", Frozen(new SolidColorBrush(Color.FromRgb(0x1E, 0x1E, 0x1E))));
		Add("ActiveTheme.WhiteBrush", Frozen(new SolidColorBrush(Colors.White)));
		Add($"InActiveTheme.{theme}.BlackBackgroundBrush", Frozen(new SolidColorBrush(Color.FromRgb(0x5A, 0x5A, 0x5A))));
		Add($"InActiveTheme.{theme}.WhiteBrush", Frozen(new SolidColorBrush(Color.FromRgb(0xD0, 0xD0, 0xD0))));

		var slideIn = new Storyboard();
		var fade = new DoubleAnimation(0, 1, TimeSpan.FromMilliseconds(300));
		Storyboard.SetTargetProperty(fade, new PropertyPath(UIElement.OpacityProperty));
		slideIn.Children.Add(fade);
		Add("SlideIn", slideIn);
	}

	private static T Frozen<T>(T freezable) where T : Freezable
	{
		freezable.Freeze();
		return freezable;
	}
}
