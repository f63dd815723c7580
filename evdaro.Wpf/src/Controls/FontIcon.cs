using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace evdaro.Wpf.Controls;

/// <summary>
/// An icon drawn as a glyph of an icon font (Segoe MDL2 Assets unless another FontFamily is set).
/// </summary>
public class FontIcon : TextBlock
{
	public FontIcon()
	{
		FontFamily = new FontFamily("Segoe MDL2 Assets");
		FontSize = 16;
		VerticalAlignment = VerticalAlignment.Center;
	}
}
