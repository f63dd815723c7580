using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;

namespace evdaro.Wpf;

/// <summary>
/// XAML: {widgets:Image Source=RefreshImage Size=16x16} gives an image of the application
/// resource named by Source, Size being "width x height".
/// </summary>
public class ImageExtension : MarkupExtension
{
	public string Source { get; set; }

	public string Size { get; set; }

	public override object ProvideValue(IServiceProvider serviceProvider)
	{
		var image = new Image
		{
			Source = System.Windows.Application.Current?.TryFindResource(Source) as ImageSource,
			Stretch = Stretch.Uniform,
		};

		if (!string.IsNullOrEmpty(Size))
		{
			var parts = Size.Split('x', 'X');
			image.Width = double.Parse(parts[0], CultureInfo.InvariantCulture);
			image.Height = double.Parse(parts[^1], CultureInfo.InvariantCulture);
		}

		return image;
	}
}
