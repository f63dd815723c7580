/*
 * Code-behind for an HTTP template editor control whose button opens the Scriban template editing
 * window as a modal dialog, seeded with the bound HttpPostTemplate's URL template.
 */
using System.Windows;
using System.Windows.Controls;

namespace PelvaNorExchange.BulkSending;

public partial class BaseHttpTemplateUserControl : UserControl
{
    public BaseHttpTemplateUserControl()
    {
        InitializeComponent();
    }

    private void OnShowScribanWindowClick(object sender, RoutedEventArgs e)
    {
        var templateText = (((sender as FrameworkElement)!).DataContext as HttpPostTemplate)!.UrlTemplate;
        var window = new PelvaNorExchange.Templates.ScribanEditTemplateWindow(templateText);
        window.ShowDialog();
    }
}
