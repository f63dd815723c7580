using System.Windows;
using evdaro.Wpf.Extensions;
using PelvaNorExchange.Dialogs;
using PelvaNorExchange.Models;

namespace PelvaNorExchange.Windows
{
    /// <summary>
    /// The config's connection (Config > Edit settings): edits a <see cref="ConfigPageModel"/>; OK
    /// writes it into the config and saves the config file, Cancel drops the edits. The two "..."
    /// buttons pick the event and the linked account from the server through their dialogs, which
    /// store the choice in the config themselves; the model then shows it.
    /// </summary>
    public partial class PelvaNorConfigWindow : Window
    {
        private readonly App app;
        private readonly ConfigPageModel model;

        public PelvaNorConfigWindow()
        {
            this.SetTheme();
            InitializeComponent();
            app = Application.Current as App;
            Owner = app.MainWindow;
            model = new ConfigPageModel(app);
            DataContext = model;
        }

        private async void SelectEventButton_Click(object sender, RoutedEventArgs e)
        {
            await SelectEventDialog.ShowAsync();
            model.PelvaNorEventId = app.AppHelper.Config.Value.Converter.EventId;
        }

        private async void SelectLinkedAccountButton_Click(object sender, RoutedEventArgs e)
        {
            await SelectLinkedAccountsDialog.ShowWeb();
            model.PelvaNorLinkedAccountId = app.AppHelper.Config.Value.Converter.LinkedAccountId;
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            model.FillSettings();
            app.AppHelper.Config.Save();
            DialogResult = true;
        }
    }
}
