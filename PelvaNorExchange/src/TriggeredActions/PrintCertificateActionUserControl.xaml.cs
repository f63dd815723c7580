/*
 * Code-behind for the print-certificate action editor, which loads its XAML layout in the
 * constructor.
 */
using System.Windows;
using System.Windows.Controls;

namespace PelvaNorExchange.TriggeredActions
{
    /// <summary>
    /// Interaction logic for PrintCertificateActionUserControl.xaml
    /// </summary>
    public partial class PrintCertificateActionUserControl : UserControl
    {
        public PrintCertificateActionUserControl()
        {
            InitializeComponent();
        }

        private async void Button_Click(object sender, RoutedEventArgs e)
        {

        }
    }
}
