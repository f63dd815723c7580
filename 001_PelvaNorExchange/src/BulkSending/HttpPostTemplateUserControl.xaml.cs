using System.Windows;
using System.Windows.Controls;

namespace PelvaNorExchange.BulkSending
{
    /// <summary>
    /// Lógica de interacción para HttpPostTemplateUserControl.xaml
    /// </summary>
    public partial class HttpPostTemplateUserControl : UserControl
    {
        public HttpPostTemplateUserControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Saves every pending change tracked by the application's shared DbContext, not only this
        /// template's edits.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            (Application.Current as App)!.DbLoader.SaveChanges();
        }
    }
}
