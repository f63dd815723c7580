/*
 * Code-behind for the shared template editor; its button picks the bound template's timing point
 * from a dialog.
 */
using System.Windows;
using System.Windows.Controls;

namespace PelvaNorExchange.BulkSending;

public partial class BaseTemplateUserControl : UserControl
{
    public BaseTemplateUserControl()
    {
        InitializeComponent();
    }

    private async void OnFindTimingPointClick(object sender, RoutedEventArgs e)
    {
        var template = ((sender as FrameworkElement)!.DataContext as BaseTemplate)!;
        template.TimingPointName = await PelvaNorExchange.Dialogs.SelectTimingPointDialog.ShowWeb(template.TimingPointName);
        // TimingPointName has no notifying setter, so the change is announced here for the
        // binding.
        template.OnPropertyChanged(nameof(BaseTemplate.TimingPointName));
    }
}
