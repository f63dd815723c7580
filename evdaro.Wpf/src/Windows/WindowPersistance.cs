using System.Windows;
using evdaro.Wpf.Settings;

namespace evdaro.Wpf.Windows;

/// <summary>
/// Puts the window where the position says (if that is on a screen) and writes the window's
/// place back into the position when the window closes.
/// </summary>
public class WindowPersistance
{
	private readonly Window _window;
	private readonly WindowPosition _position;

	public WindowPersistance(Window window, WindowPosition position)
	{
		_window = window;
		_position = position;

		var bounds = new Rect(position.Left, position.Top, position.Width, position.Height);
		var screen = new Rect(SystemParameters.VirtualScreenLeft, SystemParameters.VirtualScreenTop, SystemParameters.VirtualScreenWidth, SystemParameters.VirtualScreenHeight);
		if (position.Width > 0 && position.Height > 0 && screen.IntersectsWith(bounds))
		{
			window.WindowStartupLocation = WindowStartupLocation.Manual;
			window.Left = position.Left;
			window.Top = position.Top;
			window.Width = position.Width;
			window.Height = position.Height;
			if (position.IsMaximized)
				window.WindowState = WindowState.Maximized;
		}

		window.Closing += OnClosing;
	}

	private void OnClosing(object sender, System.ComponentModel.CancelEventArgs e)
	{
		// RestoreBounds is the normal-size place, also while the window is maximized.
		var bounds = _window.WindowState == WindowState.Normal
			? new Rect(_window.Left, _window.Top, _window.ActualWidth, _window.ActualHeight)
			: _window.RestoreBounds;

		_position.Left = bounds.Left;
		_position.Top = bounds.Top;
		_position.Width = bounds.Width;
		_position.Height = bounds.Height;
		_position.IsMaximized = _window.WindowState == WindowState.Maximized;
	}
}
