/*
 * Code-behind for the view of one HttpPostSendingItem; its two handlers copy the item's rendered
 * body or its response text to the clipboard.
 */
using evdaro.Wpf.Extensions;
using System.Windows;
using System.Windows.Controls;

namespace PelvaNorExchange.BulkSending
{
    /// <summary>
    /// Lógica de interacción para HttpPostSendingItemUserControl.xaml
    /// </summary>
    public partial class HttpPostSendingItemUserControl : UserControl
    {
        public HttpPostSendingItemUserControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Assumes the DataContext is an HttpPostSendingItem.
        /// </summary>
        private void CopyBody(object sender, RoutedEventArgs e)
        {
            (DataContext as HttpPostSendingItem)!.Body.CopyToClipboard();
        }

        private void CopyResult(object sender, RoutedEventArgs e)
        {
            (DataContext as HttpPostSendingItem)!.Result.CopyToClipboard();
        }
    }
}
