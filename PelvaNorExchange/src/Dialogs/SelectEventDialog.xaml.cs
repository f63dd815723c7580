/*
 * Lets the user choose the active event from the API server's event list, with a search by name.
 * ShowAsync refreshes the events behind a wait indicator and opens the modal dialog only when at
 * least one exists. The dialog returns nothing. Instead, a confirmed choice is written into the
 * server's event settings, the app config and the server's selected event, and then the server's
 * event-change handler runs.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using evdaro.Extensions;
using evdaro.Wpf.Extensions;
using PelvaNorExchange.Communication;
using PelvaNorExchange.Localization;
using PelvaNorExchange.Models;
namespace PelvaNorExchange.Dialogs;
public partial class SelectEventDialog : Window
{
    App _app;
    public Communication.PelvaNor Converter { get; set; }
    internal static async Task ShowAsync()
    {
        var app = Application.Current as App;
        app.ShowWait();
        await app.ApiServer.RefreshEventsAsync();
        app.HideWait();
        if (!app.ApiServer.PelvaNorEvents.Any())
        {
            MessageBox.Show(Strings.NoEventsFound, Strings.Warning, MessageBoxButton.OK, MessageBoxImage.Warning);
            return;
        }
        new SelectEventDialog().ShowDialog();
    }
    private SelectEventDialog()
    {
        this.SetLanguage();
        this.SetTheme();
        Owner = Application.Current.MainWindow;
        InitializeComponent();
    }
    private async void WindowLoaded(object sender, RoutedEventArgs e)
    {
        _app = Application.Current as App;
        Converter = _app.ApiServer;
        // The shared view may still hold the filter of an earlier dialog's search box.
        CollectionViewSource.GetDefaultView(Converter.PelvaNorEvents).Filter = null;
        DataContext = this;
        // Preselects the event whose Id is stored in the config; if no event matches, nothing is
        // selected.
        EventsListBox.SelectedItem = Converter.PelvaNorEvents.FirstOrDefault(m => m.Id == _app.AppHelper.Config.Value.Converter.EventId);
    }
    private void EventsListBoxMouseDoubleClick(object sender, MouseButtonEventArgs e) => Ok();
    private void OkButtonClick(object sender, RoutedEventArgs e) => Ok();
    private void CancelButtonClick(object sender, RoutedEventArgs e) => Cancel();
    private void SearchTextBoxTextChanged(object sender, TextChangedEventArgs e)
    {
        // Filters the shared default view of the event collection; the filter stays on that view
        // after the dialog closes, until the next dialog's load clears it.
        var view = CollectionViewSource.GetDefaultView(Converter.PelvaNorEvents);
        // The lambda reads the text box each time it runs. An empty or null box lets every event
        // through; otherwise the name must contain the text, ignoring case under the current
        // culture, so "cup" keeps "World Cup".
        view.Filter = (item) =>
        {
            var pelvaNorEvent = item as PelvaNorEvent;
            if (!SearchTextBox.Text.IsNullOrEmpty() && !pelvaNorEvent.Name.Contains(SearchTextBox.Text, StringComparison.CurrentCultureIgnoreCase)) return false;
            return true;
        };
    }
    private void Cancel()
    {
        // Cancelling leaves the event settings, config and selected event untouched.
        DialogResult = false;
        Close();
    }
    private async void Ok()
    {
        DialogResult = true;
        // Confirming with nothing selected still sets DialogResult to true but changes no setting.
        if (EventsListBox.SelectedItem is PelvaNorEvent pelvaNorEvent)
        {
            _app.ApiServer.EventSettings.EventId = pelvaNorEvent.Id;
            _app.AppHelper.Config.Value.Converter.EventId = pelvaNorEvent.Id;
            _app.ApiServer.SelectedEvent = pelvaNorEvent;
            await _app.ApiServer.OnEventIdChangedAsync();
        }
        Close();
    }
}
