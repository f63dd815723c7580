using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace evdaro.Wpf.Extensions;

public static class ElementExtensions
{
	/// <summary>
	/// The nearest ancestor of type T, or null. Each step looks at the logical parent too, so
	/// content shown in a Popup finds the Popup.
	/// </summary>
	public static T FindVisualParent<T>(this DependencyObject element) where T : DependencyObject
	{
		var current = element;
		while (current != null)
		{
			var logicalParent = LogicalTreeHelper.GetParent(current);
			if (logicalParent is T logicalMatch)
				return logicalMatch;

			var visualParent = current is Visual || current is Visual3D ? VisualTreeHelper.GetParent(current) : null;
			if (visualParent is T visualMatch)
				return visualMatch;

			current = visualParent ?? logicalParent;
		}

		return null;
	}

	/// <summary>
	/// Opens the given context menu, or else the element's own, below the element, with the
	/// element's DataContext.
	/// </summary>
	public static void OpenContextMenu(this FrameworkElement element, ContextMenu contextMenu = null)
	{
		var menu = contextMenu ?? element.ContextMenu;
		menu.PlacementTarget = element;
		menu.Placement = PlacementMode.Bottom;
		menu.DataContext = element.DataContext;
		menu.IsOpen = true;
	}

	/// <summary>
	/// Shows the content in a popup below the target; it closes when the user clicks elsewhere,
	/// and then onClosed runs.
	/// </summary>
	public static void ShowAsPopup(this FrameworkElement content, FrameworkElement placementTarget, Action onClosed = null)
	{
		var popup = new Popup
		{
			Child = new Border
			{
				Background = SystemColors.WindowBrush,
				BorderBrush = SystemColors.ActiveBorderBrush,
				BorderThickness = new Thickness(1),
				Padding = new Thickness(4),
				Child = content,
			},
			PlacementTarget = placementTarget,
			Placement = PlacementMode.Bottom,
			StaysOpen = false,
		};
		popup.Closed += (sender, e) => onClosed?.Invoke();
		popup.IsOpen = true;
	}
}
