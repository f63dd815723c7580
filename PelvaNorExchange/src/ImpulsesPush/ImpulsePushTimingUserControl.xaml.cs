/*
 * Code-behind for the view of one timing port. It reads its model from DataContext and, once
 * loaded, attaches its port element to that model's timing port. Menu commands are forwarded to
 * the model to reconnect the port, add a channel mapping or remove the whole timing after
 * confirmation.
 */
using Syncfusion.Windows.Tools.Controls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using evdaro.Communication;
using evdaro.Communication.Extensions;
using evdaro.Extensions;
using evdaro.Wpf;
using evdaro.Wpf.Extensions;

namespace PelvaNorExchange.ImpulsesPush;

/// <summary>
/// Interaction logic for ImpulsePushTimingUserControl.xaml
/// </summary>
public partial class ImpulsePushTimingUserControl : UserControl
{
    /// <summary>
    /// The 'as' cast gives null when DataContext is not an ImpulsesPushTiming, and the handlers
    /// below dereference it without checking.
    /// </summary>
    public ImpulsesPushTiming ImpulsesPushTiming => DataContext as ImpulsesPushTiming;

    public ImpulsePushTimingUserControl()
    {
        InitializeComponent();
    }

    private async void ImpulsePushTimingUserControl_OnInitialized(object sender, EventArgs e)
    {
    }

    private void ImpulsePushTimingUserControl_OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
    }

    private void ImpulsePushTimingUserControl_OnLoaded(object sender, RoutedEventArgs e)
    {
        // This runs on Loaded rather than in the constructor, because DataContext and therefore
        // the model are only set once the control is placed in the tree.
        this.ImpulsesPushTiming.TimingPort.AddElement(this.TimingPortElement);
    }

    private void OnReconnectMenuItemClicked(object sender, RoutedEventArgs e)
    {
        this.ImpulsesPushTiming.TimingPort.Reconnect();
    }

    private void OnAddMappingClicked(object sender, RoutedEventArgs e)
    {
        ImpulsesPushTiming.AddMapping();
    }

    private void OnRemoveClicked(object sender, RoutedEventArgs e)
    {
        var impulsesPushTiming = this.ImpulsesPushTiming;

        // The prompt names the port by its timing settings' display name, and nothing is removed
        // unless the user answers Yes.
        if (MessageBox.Show(
                Localization.Strings.ReallyDelete.Format(impulsesPushTiming.Settings.TimingSettings.DisplayName),
                Localization.Strings.ConfirmDelete,
                MessageBoxButton.YesNo, MessageBoxImage.Question)
            == MessageBoxResult.Yes)
        {
            ImpulsesPushTiming.Remove();
        }
    }

    private void OnContextMenuClicked(object sender, MouseButtonEventArgs e)
    {
        (sender as FrameworkElement).OpenContextMenu();
    }
}
