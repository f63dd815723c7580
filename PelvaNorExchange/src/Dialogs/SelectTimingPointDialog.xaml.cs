/*
 * Lets the user choose a timing point name from those the API server knows. ShowWeb refreshes the
 * list behind a wait indicator, passes the current name into the dialog and returns the chosen
 * name once it closes. The caller's value comes back unchanged on cancel, on an empty list or when
 * nothing is selected. On load the list preselects the entry whose name matches the passed one.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using evdaro.Wpf.Extensions;
using PelvaNorExchange.Communication;
using PelvaNorExchange.Localization;
using PelvaNorExchange.Models;

namespace PelvaNorExchange.Dialogs;

/// <summary>
/// Interaction logic for SelectTimingPointDialog.xaml
/// </summary>
public partial class SelectTimingPointDialog : Window
{
    /// <summary>
    /// Set by ShowWeb before the dialog opens and read on load for preselection. The user's choice
    /// is read from the list box instead, so this property keeps the passed value.
    /// </summary>
    public string? TimingPoint { get; private set; }

    private App? _app;
    public Communication.PelvaNor? Converter { get; set; }

    private SelectTimingPointDialog()
    {
        this.SetLanguage();
        this.SetTheme();
        Owner = Application.Current.MainWindow;
        InitializeComponent();
    }

    internal static async Task<string?> ShowWeb(string? timingPoint)
    {
        App? app = Application.Current as App;

        app!.ShowWait();
        await app.ApiServer.RefreshAllTimingPointsAsync();
        app.HideWait();

        if (!app.ApiServer.PelvaNorTimingPoints.Any())
        {
            MessageBox.Show(Strings.NoTimingPointsFound, Strings.Warning, MessageBoxButton.OK, MessageBoxImage.Warning);
            return timingPoint;
        }

        SelectTimingPointDialog selectTimingPointDialog = new()
        {
            TimingPoint = timingPoint
        };
        
        // Cancel, closing the window or any result other than true keeps the caller's value.
        if (selectTimingPointDialog.ShowDialog() != true)
            return timingPoint;
        
        string? resultTimingPoint = (selectTimingPointDialog.TimingPointsListBox.SelectedItem as PelvaNorTimingPoint)?.Name;

        // For example, passing "Finish" and confirming with nothing selected returns "Finish".
        return resultTimingPoint ?? timingPoint;
    }
    
    private void SelectTimingPointDialog_OnInitialized(object? sender, EventArgs e)
    {
        
    }

    private void SelectTimingPointDialog_OnLoaded(object sender, RoutedEventArgs e)
    {
        _app = Application.Current as App;
        Converter = _app!.ApiServer;
        DataContext = this;

        // Matching ignores case, and a null TimingPoint matches no entry, so nothing is
        // preselected.
        TimingPointsListBox.SelectedItem = Converter.PelvaNorTimingPoints.FirstOrDefault(t =>
            t.Name.Equals(TimingPoint, StringComparison.CurrentCultureIgnoreCase));
    }

    private void Ok_OnClick(object? sender, RoutedEventArgs? e)
    {
        DialogResult = true;
        Close();
    }

    private void Cancel_OnClick(object sender, RoutedEventArgs e)
    {
        DialogResult = false;
        Close();
    }

    private void TimingPointsListBox_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
    {
        Ok_OnClick(null, null);
    }
}
