/*
 * Lets the user pick a contest from the API server's contest list and returns its Id. ShowAsync
 * refreshes that list behind a wait indicator. It returns the passed Id unchanged when the list is
 * empty or the dialog is cancelled; otherwise it reads the list box selection after the modal
 * dialog closes. WindowLoaded binds the dialog to the server's contests and preselects the passed
 * Id.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using evdaro.Wpf.Extensions;
using PelvaNorExchange.Communication;
using PelvaNorExchange.Localization;
using PelvaNorExchange.Models;
namespace PelvaNorExchange.Dialogs;
public partial class SelectContestDialog : Window
{
    App _app;
    public Communication.PelvaNor Converter { get; set; }
    public int? ContestId { get; private set; }
    internal static async Task<int?> ShowAsync(int? contestId)
    {
        var app = Application.Current as App;
        app.ShowWait();
        await app.ApiServer.RefreshContestsAsync();
        app.HideWait();
        if (!app.ApiServer.PelvaNorContests.Any())
        {
            MessageBox.Show(Strings.NoContestsFound, Strings.Warning, MessageBoxButton.OK, MessageBoxImage.Warning);
            return contestId;
        }
        var selectContestDialog = new SelectContestDialog
        {
            ContestId = contestId,
        };
        // The initializer sets ContestId before ShowDialog raises Loaded, so WindowLoaded can
        // preselect it. Pressing OK with nothing selected returns null through the as-cast and ?.
        // operator.
        if (selectContestDialog.ShowDialog() is true)
        {
            return (selectContestDialog.ContestsListBox.SelectedItem as PelvaNorContest)?.Id;
        }
        return contestId;
    }
    private SelectContestDialog()
    {
        this.SetLanguage();
        this.SetTheme();
        Owner = Application.Current.MainWindow;
        InitializeComponent();
    }
    private void WindowInitialized(object sender, EventArgs e)
    {
    }
    private void WindowLoaded(object sender, RoutedEventArgs e)
    {
        _app = Application.Current as App;
        Converter = (Application.Current as App).ApiServer;
        DataContext = this;
        // A null Id, or an Id that matches no contest, leaves nothing selected.
        ContestsListBox.SelectedItem = Converter.PelvaNorContests.FirstOrDefault(t => t.Id == ContestId);
    }
    private void OkButtonClick(object sender, RoutedEventArgs e) => Ok();
    private void CancelButtonClick(object sender, RoutedEventArgs e) => Cancel();
    private void ContestsListBoxMouseDoubleClick(object sender, MouseButtonEventArgs e) => Ok();
    private void Cancel()
    {
        DialogResult = false;
        Close();
    }
    private void Ok()
    {
        DialogResult = true;
        Close();
    }
}
