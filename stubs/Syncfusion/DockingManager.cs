// Stand-in for Syncfusion's DockingManager (not served): a host that shows each docked view as a
// tab; the views are added by evdaro.Wpf's DockingPanel.
using System.Windows.Controls;

namespace Syncfusion.Windows.Tools.Controls
{
	public class DockingManager : TabControl
	{
	}
}
