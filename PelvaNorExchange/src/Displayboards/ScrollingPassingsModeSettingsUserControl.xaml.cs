/*
 * Settings panel for scrolling passings, acting on the displayboard bound as DataContext of the
 * clicked button. Browsing shows the timing-point picker seeded with the current name and stores
 * what it returns, keeping an enclosing popup open meanwhile; reset calls the board's
 * ResetScrollingPassings.
 */
using evdaro.Wpf.Extensions;
using PelvaNorExchange.Dialogs;
using System.Windows;
using System.Windows.Controls;

namespace PelvaNorExchange.Displayboards
{
    /// <summary>
    /// Interaction logic for ScrollingPassingsModeSettingsUserControl.xaml
    /// </summary>
    public partial class ScrollingPassingsModeSettingsUserControl : UserControl
    {
        public ScrollingPassingsModeSettingsUserControl()
        {
            InitializeComponent();
        }

        private async void btnBrowsePelvaNorTimingPoint_Click(object sender, RoutedEventArgs e)
        {
            var popup = this.FindVisualParent<System.Windows.Controls.Primitives.Popup>();
            if (popup != null)
                popup.StaysOpen = true;
            var displayboard = (sender as FrameworkElement).DataContext as Displayboard;
            var baseSettings = displayboard.BaseSettings;
            // Whatever the picker returns replaces the stored timing point name.
            var name = await SelectTimingPointDialog.ShowWeb(displayboard.BaseSettings.PelvaNorTimingPointName);
            baseSettings.PelvaNorTimingPointName = name;
            if (popup != null)
                popup.StaysOpen = false;
        }
        private void btnResetScrollingPassings_Click(object sender, RoutedEventArgs e)
        {
            (((sender as FrameworkElement).DataContext) as Displayboard).ResetScrollingPassings();
        }

    }

}
