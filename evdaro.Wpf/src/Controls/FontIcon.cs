using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace evdaro.Wpf.Controls;

/// <summary>
/// An icon drawn as a glyph of an icon font (Segoe MDL2 Assets unless another FontFamily is set).
/// </summary>
public class FontIcon : TextBlock
{
	public static readonly DependencyProperty GlyphProperty =
		DependencyProperty.Register(nameof(Glyph), typeof(string), typeof(FontIcon),
			new PropertyMetadata(null, (d, e) => ((FontIcon)d).Text = (string)e.NewValue));

	public string Glyph
	{
		get => (string)GetValue(GlyphProperty);
		set => SetValue(GlyphProperty, value);
	}

	public FontIcon()
	{
		FontFamily = new FontFamily("Segoe MDL2 Assets");
		FontSize = 16;
		VerticalAlignment = VerticalAlignment.Center;
	}
}
