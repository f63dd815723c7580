using System.Windows;
using evdaro.Wpf.Extensions;
using PelvaNorExchange.Models;

namespace PelvaNorExchange.Windows
{
    /// <summary>
    /// The PelvaNor account (File > PelvaNor settings): edits a <see cref="SettingsPageModel"/>; OK
    /// writes it into the connection's settings and saves Settings.json, Cancel drops the edits.
    /// </summary>
    public partial class PelvaNorSettingsWindow : Window
    {
        private readonly App app;
        private readonly SettingsPageModel model;

        public PelvaNorSettingsWindow()
        {
            this.SetTheme();
            InitializeComponent();
            app = Application.Current as App;
            model = new SettingsPageModel(app);
            PasswordBox.Password = model.PelvaNorPassword;
            ApiKeyBox.Password = model.PelvaNorApiKey;
            DataContext = model;
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            model.PelvaNorPassword = PasswordBox.Password;
            model.PelvaNorApiKey = ApiKeyBox.Password;
            model.FillSettings();
            app.AppHelper.Settings.Save();
            DialogResult = true;
        }
    }
}
