using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using evdaro.Wpf.Commands;

namespace evdaro.Wpf.Windows;

/// <summary>
/// The program's name, with its version when showVersion is set, and its copyright.
/// </summary>
public class AboutWindow : Window
{
	public AboutWindow(string applicationName, bool showVersion)
	{
		var assembly = Assembly.GetEntryAssembly();

		Title = applicationName;
		SizeToContent = SizeToContent.WidthAndHeight;
		ResizeMode = ResizeMode.NoResize;
		WindowStartupLocation = WindowStartupLocation.CenterOwner;
		Owner = System.Windows.Application.Current?.MainWindow;

		var panel = new StackPanel { Margin = new Thickness(20) };
		panel.Children.Add(new TextBlock { Text = applicationName, FontSize = 20, FontWeight = FontWeights.Bold });
		if (showVersion)
			panel.Children.Add(new TextBlock { Text = $"Version {assembly?.GetName().Version}" });

		var copyright = assembly?.GetCustomAttribute<AssemblyCopyrightAttribute>()?.Copyright;
		if (!string.IsNullOrEmpty(copyright))
			panel.Children.Add(new TextBlock { Text = copyright });

		panel.Children.Add(new Button { Content = "OK", IsDefault = true, IsCancel = true, Width = 80, Margin = new Thickness(0, 15, 0, 0), HorizontalAlignment = HorizontalAlignment.Right, Command = new RelayCommand(_ => Close()) });
		Content = panel;
	}
}
