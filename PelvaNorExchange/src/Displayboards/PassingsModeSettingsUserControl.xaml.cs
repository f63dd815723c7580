/*
 * Popup content for a board's passings-mode settings. Its single handler lets the user pick a
 * timing point through an async dialog. While the dialog is open, the enclosing popup has
 * StaysOpen set so it does not close when focus moves away. StaysOpen is cleared again once the
 * choice is stored.
 */
using evdaro.Wpf.Extensions;
using PelvaNorExchange.Dialogs;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace PelvaNorExchange.Displayboards;

/// <summary>
/// Interaction logic for PassingsModeSettingsUserControl.xaml
/// </summary>
public partial class PassingsModeSettingsUserControl : UserControl
{
    public PassingsModeSettingsUserControl()
    {
        InitializeComponent();
    }
    private async void TimingPointSelectButton_Click(object sender, RoutedEventArgs e)
    {
        // This is null when the control is not hosted in a Popup, and both StaysOpen toggles are
        // then skipped.
        Popup popup = this.FindVisualParent<Popup>();

        if (popup is not null)
        {
            popup.StaysOpen = true;
        }

        Displayboard displayboard = (sender as FrameworkElement).DataContext as Displayboard;

        DisplayboardSettings displayboardSettings = displayboard.BaseSettings;
        
        // The current timing-point name is passed in, and whatever the dialog returns replaces it.
        string timingPointName = await SelectTimingPointDialog.ShowWeb(displayboard.BaseSettings.PelvaNorTimingPointName);

        displayboardSettings.PelvaNorTimingPointName = timingPointName;
        
        displayboardSettings = null;

        if (popup is not null)
        {
            popup.StaysOpen = false;
        }
    }
}
