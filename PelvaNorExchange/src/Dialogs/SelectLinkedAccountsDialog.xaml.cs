/*
 * Lets the user pick which linked account the API server uses. ShowWeb refreshes the accounts
 * behind a wait indicator and opens the modal dialog only if there are any, and the private
 * constructor makes that the only way in. On load the dialog binds to the server's account list
 * and preselects the configured account. The search box filters the shared default view, and OK
 * writes the chosen id to both the event settings and the config before notifying the server.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using evdaro.Extensions;
using evdaro.PelvaNor.WebServer.Event;
using evdaro.Wpf.Extensions;
using PelvaNorExchange.Communication;
using PelvaNorExchange.Localization;

namespace PelvaNorExchange.Dialogs;

/// <summary>
/// Interaction logic for SelectLinkedAccountsDialog.xaml
/// </summary>
public partial class SelectLinkedAccountsDialog : Window
{
    private App? _app;
    public Communication.PelvaNor? Converter { get; set; }

    private SelectLinkedAccountsDialog()
    {
        this.SetLanguage();
        this.SetTheme();
        Owner = Application.Current.MainWindow;
        InitializeComponent();
    }
    
    private async void SelectLinkedAccountsDialog_OnLoaded(object? sender, RoutedEventArgs e)
    {
        _app = Application.Current as App;
        Converter = _app!.ApiServer;
        // The shared view may still hold the filter of an earlier dialog's search box.
        CollectionViewSource.GetDefaultView(Converter.PelvaNorLinkedAccounts).Filter = null;
        
        DataContext = this;

        // FirstOrDefault gives null when the configured id is not in the list, so nothing is
        // selected.
        LinkedAccountsListBox.SelectedItem =
            Converter.PelvaNorLinkedAccounts.FirstOrDefault(m =>
                m.Id == _app.AppHelper.Config.Value.Converter.LinkedAccountId);
    }

    internal static async Task ShowWeb()
    {
        App? app = Application.Current as App;

        app!.ShowWait();
        await app.ApiServer.RefreshLinkedAccountsAsync();
        app.HideWait();

        // With no accounts there is nothing to pick, so only the warning appears and the dialog is
        // never created.
        if (!app.ApiServer.PelvaNorLinkedAccounts.Any())
        {
            MessageBox.Show(Strings.NoLinkedAccountsFound, Strings.Warning, MessageBoxButton.OK, MessageBoxImage.Warning);
            return;
        }

        new SelectLinkedAccountsDialog().ShowDialog();        
    }
    
    private void SearchTextBox_OnTextChanged(object sender, TextChangedEventArgs e)
    {
        // The filter is replaced on every keystroke. An item is hidden only when the text is
        // non-empty and matches neither its name nor its id, ignoring case; for example, "12"
        // keeps an account with id 4123.
        CollectionViewSource.GetDefaultView(Converter!.PelvaNorLinkedAccounts).Filter = item =>
        {
            var linkedAccount = item as AccountModel;

            if (!SearchTextBox.Text.IsNullOrEmpty())
                if (!linkedAccount!.Name.Contains(SearchTextBox.Text, StringComparison.CurrentCultureIgnoreCase))
                    if (!linkedAccount.Id.ToString().Contains(SearchTextBox.Text,
                            StringComparison.CurrentCultureIgnoreCase))

                        return false;

            return true;
        };
    }

    private async void Ok_OnClick(object? sender, RoutedEventArgs? e)
    {
        DialogResult = true;

        // Without a selection OK just closes, and the stored id stays unchanged.
        if (LinkedAccountsListBox.SelectedItem is AccountModel linkedAccount)
        {
            _app!.ApiServer.EventSettings.LinkedAccountId = linkedAccount.Id;
            _app.AppHelper.Config.Value.Converter.LinkedAccountId = linkedAccount.Id;

            // Runs only after both the event settings and the config hold the new id, so the
            // server reacts to the updated value.
            await _app.ApiServer.OnEventIdChangedAsync();
        }

        Close();
    }

    private void Cancel_OnClick(object sender, RoutedEventArgs e)
    {
        DialogResult = false;
        Close();
    }

    private void LinkedAccountsListBox_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
    {
        // A double-click acts as OK, and passing nulls is fine because the handler never reads its
        // arguments.
        Ok_OnClick(null, null);
    }
}
