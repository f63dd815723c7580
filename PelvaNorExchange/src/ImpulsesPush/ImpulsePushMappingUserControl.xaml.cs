/*
 * A WPF user control that shows one impulse push mapping, taken from its DataContext, and lets the
 * user manage the times stored online for the mapping's timing point. Each handler that changes
 * data calls the app's ApiServer or the mapping itself and then awaits
 * GetRawDataFromServerAndMatch, which reloads the online raw data and matches it against the local
 * impulses. Several handlers disable the clicked element while their calls run and enable it again
 * once they complete. Choosing a contest or timing point writes the choice into the mapping's
 * Settings before a reload starts.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using evdaro.Competition;
using evdaro.Extensions;
using evdaro.Themes;
using PelvaNorExchange.Dialogs;
using PelvaNorExchange.Localization;
using PelvaNorExchange.Models;
using PelvaNor;

namespace PelvaNorExchange.ImpulsesPush;

/// <summary>
/// Interaction logic for ImpulsePushMappingUserControl.xaml
/// </summary>
public partial class ImpulsePushMappingUserControl : UserControl
{
    /// <summary>
    /// Set from Application.Current cast to App, so it is null when the running application is of
    /// another type; the handlers use it with a null-forgiving operator.
    /// </summary>
    private readonly App? app;

    public ImpulsePushMappingUserControl()
    {
        app = Application.Current as App;
        InitializeComponent();
    }

    /// <summary>
    /// Read from DataContext on every access, so it is null while the context is unset or of
    /// another type; several handlers copy it into a local before using it more than once.
    /// </summary>
    public ImpulsesPushMapping? ImpulsesPushMapping => DataContext as ImpulsesPushMapping;


    private async void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        // This runs for every DataContext change. When its mapping or timing is removed from the
        // view, the list sets the context to a disconnected item, which has nothing to load.
        if (ImpulsesPushMapping != null)
            await ImpulsesPushMapping.GetRawDataFromServerAndMatch(false);
    }

    private async void UserControl_Initialized(object? sender, EventArgs e)
    {
    }

    private async void UserControl_Loaded(object sender, RoutedEventArgs e)
    {
    }


    private void MenuItem_Click(object sender, RoutedEventArgs e)
    {
        ImpulsesPushMapping? mapping = ImpulsesPushMapping;
        // The mapping is removed only after a Yes in the warning box, whose text is formatted with
        // Settings.Channels.
        if( MessageBox.Show(Strings.ReallyDelete.Format(mapping!.Settings.Channels), Strings.ConfirmDelete, MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes )
        {
            mapping.Remove();
        }
    }

    private void StackPanel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
        ImpulsesPushMapping? mapping = ImpulsesPushMapping;
        // InputBox returns an empty string on cancel, which then keeps the description.
        var newDescription = Microsoft.VisualBasic.Interaction.InputBox(Strings.Description, Strings.ChangeDescription, mapping!.Settings.Description);
        if( newDescription == "" )
            return;
        mapping.Settings.Description = newDescription;
        // An empty property name in a PropertyChanged notification means all properties changed,
        // so every binding on Settings reads its value again.
        mapping.Settings.OnPropertyChanged("");
    }

    private async void AddButton_Click(object sender, RoutedEventArgs e)
    {
        var dialog = new AddBibTimeDialog
        {
            Owner = app!.MainWindow
        };
        if( dialog.ShowDialog() == true )
        {
            int bib;
            int.TryParse(dialog.BibTextBox.Text, out bib);
            (sender as FrameworkElement)!.IsEnabled = false;
            // The time text is converted with Time.ParseRuntime and stored under the timing point
            // named in Settings; the reload starts only once the add has completed.
            await app.ApiServer.AddTimeAsync(ImpulsesPushMapping!.Settings.PelvaNorTimingPointName!, bib, Time.ParseRuntime(dialog.TimeTextBox.Text));
            await ImpulsesPushMapping.GetRawDataFromServerAndMatch(true);
            (sender as FrameworkElement)!.IsEnabled = true;
        }
    }

    private async void DeleteAllButton_Click(object sender, RoutedEventArgs e)
    {
        // The test is "!= false", so it passes when the list has items and also when
        // PelvaNorRawData is null (null?.Any() yields null); it only skips the prompt for a
        // known empty list.
        if( ImpulsesPushMapping!.PelvaNorRawData?.RawData.Any() != false )
        {
            if( MessageBox.Show(Strings.DeleteAllQuestion, Strings.Delete, MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes )
            {
                (sender as FrameworkElement)!.IsEnabled = false;
                // The deletion is limited to the timing point name and the contest id held in
                // Settings.
                await app!.ApiServer.DeleteAllTimesOnlineAsync(ImpulsesPushMapping.Settings.PelvaNorTimingPointName!, ImpulsesPushMapping.Settings.PelvaNorContestId);
                await ImpulsesPushMapping.GetRawDataFromServerAndMatch(true);
                (sender as FrameworkElement)!.IsEnabled = true;
            }
        }
    }

    private async void DeleteButton_Click(object sender, RoutedEventArgs e)
    {
        // The button's DataContext is the PelvaNorRawData of its list row, so the prompt and the
        // deletion refer to that one entry.
        var rawData = (sender as FrameworkElement)!.DataContext as PelvaNorRawData;
        if( MessageBox.Show(Strings.DeleteManualTimeQuestion.Format(rawData!.Bib, rawData.Time), Strings.Delete, MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes )
        {
            (sender as FrameworkElement)!.IsEnabled = false;
            await app!.ApiServer.DeleteTimeAsync(ImpulsesPushMapping!.Settings.PelvaNorTimingPointName!, rawData);
            await ImpulsesPushMapping.GetRawDataFromServerAndMatch(true);
            (sender as FrameworkElement)!.IsEnabled = true;
        }
    }

    private async void ChangeInvalidButton_Click(object sender, RoutedEventArgs e)
    {
        // Here the DataContext is a list of impulses, and only its first item is used as a
        // template. For example, an impulse with bib 12 opens the input box prefilled with "12";
        // entering 21 adds a copy with bib 21 and the same channel, port, tag and time, marked as
        // not pushed and in Unknown state, then sends it.
        var impulses = (sender as FrameworkElement)!.DataContext as IList<Impulse>;
        var impulse = impulses?.FirstOrDefault();
        if( impulse != null )
        {
            ImpulsesPushMapping? mapping = ImpulsesPushMapping;
            int bib;
            // A cancelled input box returns an empty string, which fails TryParse, so nothing is
            // added.
            if( int.TryParse(Microsoft.VisualBasic.Interaction.InputBox("", "", impulse.Bib.ToString()), out bib) )
            {
                var newImpulse = new Impulse
                {
                    Bib = bib,
                    Channel = impulse.Channel,
                    PortNr = impulse.PortNr,
                    State = ResultState.Unknown,
                    Tag = impulse.Tag,
                    Time = impulse.Time,
                    WasPushed = false
                };
                // The copy is added to the mapping's list before it is sent, so the first impulse
                // stays in the list as it was.
                mapping!.Impulses.Add(newImpulse);
                await ImpulsesPushMapping!.SendImpulseAsync(newImpulse);
                await ImpulsesPushMapping.GetRawDataFromServerAndMatch(true);
            }
        }
    }

    /// <summary>
    /// Shared by the refresh, contest and timing point handlers. The element is disabled during the
    /// reload; any exception enables it again and is logged rather than passed back to the async
    /// void caller.
    /// </summary>
    private async Task UpdateAndMatchPelvaNorRawData(FrameworkElement? element)
    {
        try
        {
            element!.IsEnabled = false;
            await ImpulsesPushMapping!.GetRawDataFromServerAndMatch(false);
            element.IsEnabled = true;
        }
        catch( Exception ex )
        {
            element!.IsEnabled = true;
            app!.Log.Log(ex, Strings.ExceptionGettingTimes.Format(ex.Message));
        }
    }

    private async void SelectContest_Click(object sender, RoutedEventArgs e)
    {
        var settings = ImpulsesPushMapping!.Settings;
        settings.PelvaNorContestId = await SelectContestDialog.ShowAsync(ImpulsesPushMapping!.Settings.PelvaNorContestId);
        // The task is discarded, so the handler returns while the reload runs; RefreshButton stays
        // disabled until it ends, and the helper logs any error.
        _ = UpdateAndMatchPelvaNorRawData(RefreshButton);
    }

    private async void SelectTimingPoint_Click(object sender, RoutedEventArgs e)
    {
        var settings = ImpulsesPushMapping!.Settings;
        // The dialog receives the current name, and its result replaces the setting before the
        // reload.
        settings.PelvaNorTimingPointName = await SelectTimingPointDialog.ShowWeb(ImpulsesPushMapping!.Settings.PelvaNorTimingPointName);
        _ = UpdateAndMatchPelvaNorRawData(RefreshButton);
    }

    /// <summary>
    /// Every data change restarts the SlideIn storyboard from the control's resources on
    /// ImpulsesListView.
    /// </summary>
    private void ImpulsesListView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        (FindResource("SlideIn") as Storyboard)!.Begin(ImpulsesListView);
    }

    /// <summary>
    /// The storyboard is run on RawDataListView, not on the group box whose context changed.
    /// </summary>
    private void RawDataGroupBox_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        (FindResource("SlideIn") as Storyboard)!.Begin(RawDataListView);
    }

    private async void SendSelected_Click(object sender, RoutedEventArgs e)
    {
        // A DataContext that is not an Impulse makes this click do nothing.
        var impulse = (sender as FrameworkElement)!.DataContext as Impulse;
        if( impulse != null )
        {
            await ImpulsesPushMapping!.SendImpulseAsync(impulse);
            await ImpulsesPushMapping.GetRawDataFromServerAndMatch(true);
        }
    }

    private async void ToggleValidityButton_Click(object sender, RoutedEventArgs e)
    {
        // The validity of the row's entry is toggled on the server before the list is reloaded.
        var rawData = (sender as FrameworkElement)!.DataContext as PelvaNorRawData;
        (sender as FrameworkElement)!.IsEnabled = false;
        await app!.ApiServer.ToggleValidityTimeAsync(rawData!);
        await ImpulsesPushMapping!.GetRawDataFromServerAndMatch(true);
        (sender as FrameworkElement)!.IsEnabled = true;
    }

    private async void ManualBibTextBox_KeyDown(object sender, KeyEventArgs e)
    {
        if( e.Key == Key.Enter )
        {
            // Only Enter acts, and only when the text parses as a number; other text is left in
            // the box.
            if( int.TryParse(ManualBibTextBox.Text, out int bib) )
            {
                // Selecting the text lets the next bib be typed straight over it, so repeated
                // entries need only digits and Enter, also while the add and refresh run.
                ManualBibTextBox.SelectAll();
                // The refresh starts once the add is done, so it finds the new time online.
                ImpulsesPushMapping? mapping = ImpulsesPushMapping;
                // The time is taken from Clock.Now when Enter is handled.
                await app!.ApiServer.AddTimeAsync(mapping!.Settings.PelvaNorTimingPointName!, bib, evdaro.Competition.Clock.Now);
                await mapping.GetRawDataFromServerAndMatch(true);
            }
        }
    }

    /// <summary>
    /// The clicked button is passed to the helper so it is disabled during the reload; a sender
    /// that is not a Button passes null.
    /// </summary>
    private async void RefreshButton_Click(object sender, RoutedEventArgs e) => await UpdateAndMatchPelvaNorRawData(sender as Button);
}
