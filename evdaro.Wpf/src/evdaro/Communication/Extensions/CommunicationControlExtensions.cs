using System.Windows;
using System.Windows.Controls;

namespace evdaro.Communication.Extensions;

public static class CommunicationControlExtensions
{
	/// <summary>
	/// Makes the element (a status bar item, a label) control the connection: its tool tip names
	/// the connection, its context menu connects, disconnects and reconnects it. Registering the
	/// element again replaces both.
	/// </summary>
	public static void AddElement(this ICommunicationControl communication, FrameworkElement element)
	{
		var menu = new ContextMenu();
		AddItem(menu, "Connect", communication.Connect);
		AddItem(menu, "Disconnect", () => communication.Disconnect(false));
		AddItem(menu, "Reconnect", communication.Reconnect);

		element.ContextMenu = menu;
		element.ToolTip = communication.InfoString;
	}

	private static void AddItem(ContextMenu menu, string header, Action action)
	{
		var item = new MenuItem { Header = header };
		item.Click += (sender, e) => action();
		menu.Items.Add(item);
	}
}
