using System;
using System.Windows;
using System.Windows.Controls;

namespace evdaro.Licensing.Wpf.UserControls;

/// <summary>
/// GUI control used to view the status of the dongle device. 
/// </summary>
internal partial class DongleUserControl : UserControl
{
    public DongleUserControl() => InitializeComponent();

    /// <summary>
    /// Handlers are wired from XAML and do nothing. They remain so that the markup bindings
    /// resolve.
    /// </summary>
    private void OnInitialized(object sender, EventArgs e) { }

    private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e) { }
}
