/*
 * Code-behind for the lap-counter settings popup. It only loads its XAML, and its opener re-raises
 * LapCounterSummaryString.
 */
using System.Windows.Controls;

namespace PelvaNorExchange.Displayboards
{
    /// <summary>
    /// Interaction logic for LapCounterModeSettingsUserControl.xaml
    /// </summary>
    public partial class LapCounterModeSettingsUserControl : UserControl
    {
        public LapCounterModeSettingsUserControl()
        {
            InitializeComponent();
        }
    }
}
