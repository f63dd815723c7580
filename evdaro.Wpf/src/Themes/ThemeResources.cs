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
	/// The theme that windows take when no other is named.
	/// </summary>
	public static Theme Current { get; set; } = Theme.Castlight;

	public Theme Theme { get; }

	public ThemeResources(Theme theme)
	{
		Theme = theme;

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

	/// <summary>
	/// The theme merged into the element's resources, else <see cref="Current"/>.
	/// </summary>
	public static Theme Of(FrameworkElement element)
	{
		return element.Resources.MergedDictionaries.OfType<ThemeResources>().LastOrDefault()?.Theme ?? Current;
	}

	private static T Frozen<T>(T freezable) where T : Freezable
	{
		freezable.Freeze();
		return freezable;
	}
}
