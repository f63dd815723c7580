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
        /// A PasswordBox cannot bind, so the basic authentication password is copied from each
        /// template shown and written back to it as it is typed.
        /// </summary>
        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            PasswordBox.Password = (DataContext as HttpBaseTemplate)?.BasicAuthenticationPassword;
        }

        private void PasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            if (DataContext is HttpBaseTemplate template && PasswordBox.Password != (template.BasicAuthenticationPassword ?? ""))
            {
                template.BasicAuthenticationPassword = PasswordBox.Password;
            }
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
