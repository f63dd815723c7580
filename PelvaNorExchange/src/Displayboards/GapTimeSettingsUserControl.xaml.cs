/*
 * Code-behind for the gap-time settings popup; it only loads its XAML, and a board is set as its
 * DataContext.
 */
using System.Windows.Controls;

namespace PelvaNorExchange.Displayboards
{
    /// <summary>
    /// Interaction logic for GapTimeSettingsUserControl.xaml
    /// </summary>
    public partial class GapTimeSettingsUserControl : UserControl
    {
        public GapTimeSettingsUserControl()
        {
            InitializeComponent();
        }
    }
}
