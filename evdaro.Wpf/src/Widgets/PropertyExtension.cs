using System.Windows.Data;

namespace evdaro.Wpf;

/// <summary>
/// XAML: {widgets:Property Path} is a binding to Path of the DataContext.
/// </summary>
public class PropertyExtension : Binding
{
	public PropertyExtension(string path) : base(path)
	{
	}
}
