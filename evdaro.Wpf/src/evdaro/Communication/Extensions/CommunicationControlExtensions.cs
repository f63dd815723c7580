using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using evdaro.Wpf.Extensions;

namespace evdaro.Communication.Extensions;

public static class CommunicationControlExtensions
{
	/// <summary>
	/// Makes the element (a status bar item, a label) show and control the connection: an empty
	/// element shows the connection's name, its background the connection state, its tool tip names
	/// the connection, its context menu connects, disconnects and reconnects it and opens its
	/// settings (GetSettings) in the settings window, which Reconnect then uses. Registering the
	/// element again replaces the menu and the tool tip.
	/// </summary>
	public static void AddElement(this ICommunicationControl communication, FrameworkElement element)
	{
		var menu = new ContextMenu();
		AddItem(menu, "Connect", communication.Connect);
		AddItem(menu, "Disconnect", () => communication.Disconnect(false));
		AddItem(menu, "Reconnect", communication.Reconnect);
		AddItem(menu, "Settings", () => communication.GetSettings().ShowSettingsWindow(communication.InfoString));

		element.ContextMenu = menu;
		element.ToolTip = communication.InfoString;

		if (element is ContentControl control && control.Content == null)
			control.Content = communication.InfoString;
		ShowState(element, communication.ConnectionState);
		communication.ConnectionStateChanged += (sender, e) => element.Dispatcher.BeginInvoke(() => ShowState(element, e.NewState));
	}

	private static void ShowState(FrameworkElement element, ConnectionState state)
	{
		if (element is Control control)
			control.Background = state switch
			{
				ConnectionState.Connected => Brushes.LightGreen,
				ConnectionState.Connecting => Brushes.Gold,
				_ => Brushes.LightCoral,
			};
	}

	private static void AddItem(ContextMenu menu, string header, Action action)
	{
		var item = new MenuItem { Header = header };
		item.Click += (sender, e) => action();
		menu.Items.Add(item);
	}
}
