/*
 * Code-behind for the template that shows one displayboard in the board list. Most handlers read
 * the Displayboard from the sender's DataContext, and some read it from this control's
 * DataContext. They then forward the action to that board: switching modes, clearing its passing
 * lists, setting or clearing reference and gap-leader times, reordering, renaming or deleting it,
 * and opening settings popups or a type-specific template editor. DisplayboardItem_Loaded has to
 * run first. It caches the App and the shared Displayboards collection, which the delete and "from
 * all lists" handlers rely on. The "from all" and Delete-key handlers remove one passing from the
 * matching list on every board in app.ApiServer.Displayboards.Boards.
 */
using evdaro.Wpf.Extensions;
using Microsoft.VisualBasic;
using PelvaNorExchange.Dialogs;
using PelvaNorExchange.Displayboards.Screens;
using PelvaNorExchange.Models;
using System;
using System.Dynamic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using static PelvaNorExchange.Localization.Strings;
using evdaro.Extensions;
using evdaro.Competition;
using evdaro.Communication.Extensions;

namespace PelvaNorExchange.Displayboards;

/// <summary>
/// Interaction logic for DisplayboardTemplateUserControl.xaml
/// </summary>
public partial class DisplayboardTemplateUserControl : UserControl
{
    /// <summary>
    /// Assigned in DisplayboardItem_Loaded; every handler that uses app depends on that having run
    /// first.
    /// </summary>
    private App app;

    /// <summary>
    /// The API server's shared board collection, cached on load; DeleteMenuItem_Click removes
    /// boards through it.
    /// </summary>
    public Displayboards Displayboards { get; private set; }

    public DisplayboardTemplateUserControl()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Runs for each loaded item. It caches the App and the board collection, then hands the loaded
    /// element (whose DataContext is the board) to the board's BasePort.
    /// </summary>
    private void DisplayboardItem_Loaded(object sender, RoutedEventArgs e)
    {
        app = Application.Current as App;
        this.Displayboards = app.ApiServer.Displayboards;

        var element = sender as FrameworkElement;
        var displayboard = element.DataContext as Displayboard;

        // The scrolling passings mode is offered only for ScreensDisplayboard; for every other
        // board type the option is collapsed.
        ScrollingPassingsRadioButton.Visibility = displayboard is ScreensDisplayboard ? Visibility.Visible : Visibility.Collapsed;

        displayboard.BasePort.AddElement(element);
    }

    /// <summary>
    /// Opens the board's settings window, passing the board description and the app's main window.
    /// </summary>
    private void SettingsMenuItem_Click(object sender, RoutedEventArgs e)
    {
        Displayboard displayboard = (sender as FrameworkElement).DataContext as Displayboard;
        displayboard.BaseSettings.ShowSettingsWindow(displayboard.BaseSettings.Description, true, app.MainWindow);
    }

    /// <summary>
    /// A shared Checked handler for mode radio buttons. It is separate from the per-mode Click
    /// handlers below, which call SetMode.
    /// </summary>
    private void RadioButtons_Checked(object sender, RoutedEventArgs e)
    {
       (sender as FrameworkElement).DataContext.To<Displayboard>().OnModeChanged();
    }

    private void DeleteMenuItem_Click(object sender, RoutedEventArgs e)
    {
        // Unlike most handlers, this reads the board from the control itself, as the move and
        // rename handlers do.
        Displayboard displayboard = DataContext as Displayboard;

        // Deletion happens only when the user answers Yes in a warning box that names the board's
        // description.
        if (MessageBox.Show(ReallyDelete.Format(displayboard.BaseSettings.Description), ConfirmDelete, MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
        {
            Displayboards.RemoveBoard(displayboard);
        }
    }

    private void MoveUpMenuItem_Click(object sender, RoutedEventArgs e)
    {
        var displayboard = DataContext as Displayboard;
        // Reordering goes through the board's own Displayboards reference rather than the cached
        // field.
        displayboard.Displayboards.MoveUp(displayboard);
    }

    private void MoveDownMenuItem_Click(object sender, RoutedEventArgs e)
    {
        var displayboard = DataContext as Displayboard;
        displayboard.Displayboards.MoveDown(displayboard);
    }

    /// <summary>
    /// Clears this board's Passings only; the "from all" handlers further down act on every board.
    /// </summary>
    private void ClearMenuItem_Click(object sender, RoutedEventArgs e)
    {
        (sender as FrameworkElement).DataContext.To<Displayboard>().Passings.Clear();        
    }

    /// <summary>
    /// Each of these radio-button Click handlers sets one DisplayboardModes value on the clicked
    /// button's board.
    /// </summary>
    private void ClockRadioButton_Click(object sender, RoutedEventArgs e)
    {
        (sender as FrameworkElement).DataContext.To<Displayboard>().SetMode(DisplayboardModes.Clock);
    }

    private void CountdownRadioButton_Click(object sender, RoutedEventArgs e)
    {
        (sender as FrameworkElement).DataContext.To<Displayboard>().SetMode(DisplayboardModes.Countdown);
    }

    private void RunTimeRadioButton_Click(object sender, RoutedEventArgs e)
    {
        (sender as FrameworkElement).DataContext.To<Displayboard>().SetMode(DisplayboardModes.Runtime);
    }

    private void PassingsRadioButton_Click(object sender, RoutedEventArgs e)
    {
        (sender as FrameworkElement).DataContext.To<Displayboard>().SetMode(DisplayboardModes.Passings);
    }

    private void ClearRadioButton_Click(object sender, RoutedEventArgs e)
    {
        (sender as FrameworkElement).DataContext.To<Displayboard>().SetMode(DisplayboardModes.Clear);
    }

    private void TextRadioButton_Click(object sender, RoutedEventArgs e)
    {
        (sender as FrameworkElement).DataContext.To<Displayboard>().SetMode(DisplayboardModes.Text);
    }

    private void ReferenceTimeNowButton_Click(object sender, RoutedEventArgs e)
    {
        // Taken from the competition clock rather than from DateTime.Now.
        DateTime referenceTime = evdaro.Competition.Clock.DateTimeNow;
        // Unless full precision is configured, the sub-second part is dropped. For example,
        // 14:03:27.845 becomes 14:03:27.
        if ((Application.Current as App).AppHelper.Config.Value.Displayboards.ReferenceTimesFullPrecision == false) referenceTime = new DateTime(referenceTime.Year, referenceTime.Month, referenceTime.Day, referenceTime.Hour, referenceTime.Minute, referenceTime.Second);
        (sender as FrameworkElement).DataContext.To<Displayboard>().BaseSettings.ReferenceTime = referenceTime;
    }

    private void TimeTrialRadioButton_Click(object sender, RoutedEventArgs e)
    {
        (sender as FrameworkElement).DataContext.To<Displayboard>().SetMode(DisplayboardModes.Timetrial);
    }

    private void LapCounterRadioButton_Click(object sender, RoutedEventArgs e)
    {
        (sender as FrameworkElement).DataContext.To<Displayboard>().SetMode(DisplayboardModes.LapCounter);
    }

    /// <summary>
    /// Clears the next-for-display list of this board only.
    /// </summary>
    private void ClearNextForDisplayMenuItem_Click(object sender, RoutedEventArgs e)
    {
        (sender as FrameworkElement).DataContext.To<Displayboard>().NextForPassings.Clear();
    }

    /// <summary>
    /// Moves the selected passing to the front of this board's next-for-display list. Removing it
    /// before Insert(0) keeps it from appearing twice.
    /// </summary>
    private void NextForPassingsListBox_MouseDoubleClick(object sender, MouseButtonEventArgs e)
    {
        Displayboard displayboard = (sender as FrameworkElement).DataContext as Displayboard;
        PelvaNorPassing passing = (sender as ListBox).SelectedItem as PelvaNorPassing;

        // With nothing selected, for example after a double-click on empty space, the list is left
        // unchanged.
        if (passing is null) return;

        displayboard.NextForPassings.Remove(passing);
        displayboard.NextForPassings.Insert(0, passing);
    }

    /// <summary>
    /// The Delete key removes the selection from this board's list only, while the passings and
    /// scrolling list handlers remove it from all boards.
    /// </summary>
    private void NextForPassingsListBox_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.Key == Key.Delete)
        {
            Displayboard displayboard = (sender as FrameworkElement).DataContext as Displayboard;
            PelvaNorPassing passing = (sender as ListBox).SelectedItem as PelvaNorPassing;

            if (passing is null) return;

            displayboard.NextForPassings.Remove(passing);
        }
    }

    private void PassingsModeSettingsButton_Click(object sender, RoutedEventArgs e)
    {
        Displayboard displayboard = (sender as FrameworkElement).DataContext as Displayboard;
        // The callback given to ShowAsPopup raises PropertyChanged for PassingsModeSettings, so
        // bindings on the settings re-read it.
        new PassingsModeSettingsUserControl() { DataContext = displayboard }.ShowAsPopup(sender as FrameworkElement, () => displayboard.BaseSettings.OnPropertyChanged("PassingsModeSettings"));
    }

    private void TimeTrialModeSettingsButton_Click(object sender, RoutedEventArgs e)
    {
        Displayboard displayboard = (sender as FrameworkElement).DataContext as Displayboard;
        // The callback re-raises TimeTrialSummaryString, so the shown summary picks up the edits.
        new TimeTrialModeSettingsUserControl() { DataContext = displayboard }.ShowAsPopup(sender as FrameworkElement, () => displayboard.BaseSettings.OnPropertyChanged(nameof(DisplayboardSettings.TimeTrialSummaryString)));
    }

    private void ScrollingPassingsRadioButton_Click(object sender, RoutedEventArgs e)
    {
        (sender as FrameworkElement).DataContext.To<Displayboard>().SetMode(DisplayboardModes.ScrollingPassings);
    }

    private void ScrollingPassingsModeSettingsButton_Click(object sender, RoutedEventArgs e)
    {
        Displayboard displayboard = (sender as FrameworkElement).DataContext as Displayboard;
        // Unlike the passings, time-trial and lap-counter popups, this one and the gap-time popup
        // pass no callback, so no summary property is re-raised.
        new ScrollingPassingsModeSettingsUserControl() { DataContext = displayboard }.ShowAsPopup(sender as FrameworkElement);
    }

    private void GapTimeSettingsButton_Click(object sender, RoutedEventArgs e)
    {
        Displayboard displayboard = (sender as FrameworkElement).DataContext as Displayboard;
        new GapTimeSettingsUserControl() { DataContext = displayboard }.ShowAsPopup(sender as FrameworkElement);
    }

    /// <summary>
    /// Opens the template editor of the board's type for its current mode.
    /// </summary>
    private void EditTemplateButton_Click(object sender, RoutedEventArgs e)
    {
        Displayboard displayboard = (sender as FrameworkElement).DataContext as Displayboard;
        // Dispatches by concrete type, since each board type names its editor method differently.
        // Any other type does nothing.
        if (displayboard is ScreensDisplayboard screens) screens.ShowEditTemplateDialog(displayboard.BaseSettings.Mode);
        else if (displayboard is Fds.FdsMledDisplayboard fds) fds.OpenTemplateEditor(displayboard.BaseSettings.Mode);
        else if (displayboard is AlgeTiming.AlgeDlineDisplayboard alge) alge.ShowTemplateEditWindow(displayboard.BaseSettings.Mode);
        else if (displayboard is Custom.CustomDisplayboard custom) custom.OpenTemplateEditor(displayboard.BaseSettings.Mode);
    }

    private void ClearScrollingPassingsMenuItem_Click(object sender, RoutedEventArgs e)
    {
        Displayboard displayboard = (sender as FrameworkElement).DataContext as Displayboard;
        // The scrolling list and its leader passing are reset together.
        displayboard.ScrollingPassings.Clear();
        displayboard.ScrollingPassingsLeaderPassing = null;
    }

    private void LapCounterModeSettingsButton_Click(object sender, RoutedEventArgs e)
    {
        Displayboard displayboard = (sender as FrameworkElement).DataContext as Displayboard;
        new LapCounterModeSettingsUserControl() { DataContext = displayboard }.ShowAsPopup(sender as FrameworkElement, () => displayboard.BaseSettings.OnPropertyChanged(nameof(DisplayboardSettings.LapCounterSummaryString)));
    }

    private void GapLeaderTimeNowButton_Click(object sender, RoutedEventArgs e)
    {
        Displayboard displayboard = (sender as FrameworkElement).DataContext as Displayboard;

        DateTime gapLeaderTime = evdaro.Competition.Clock.DateTimeNow;
        // Uses the same whole-second truncation and the same ReferenceTimesFullPrecision flag as
        // ReferenceTimeNowButton_Click.
        if ((Application.Current as App).AppHelper.Config.Value.Displayboards.ReferenceTimesFullPrecision == false) gapLeaderTime = new DateTime(gapLeaderTime.Year, gapLeaderTime.Month, gapLeaderTime.Day, gapLeaderTime.Hour, gapLeaderTime.Minute, gapLeaderTime.Second);
        displayboard.BaseSettings.GapLeaderTimeOfDay = gapLeaderTime;
    }

    /// <summary>
    /// Setting null clears the gap-leader time; ReferenceTimeClearButton_Click does the same for
    /// the reference time.
    /// </summary>
    private void GapLeaderTimeClearButton_Click(object sender, RoutedEventArgs e)
    {
        (sender as FrameworkElement).DataContext.To<Displayboard>().BaseSettings.GapLeaderTimeOfDay = null;
    }

    private void ReferenceTimeClearButton_Click(object sender, RoutedEventArgs e)
    {
        (sender as FrameworkElement).DataContext.To<Displayboard>().BaseSettings.ReferenceTime = null;
    }

    private void ClearFromAllNextForDisplayListsMenuItem_Click(object sender, RoutedEventArgs e)
    {
        // Here the sender's DataContext is a passing, not a board. It is removed from every
        // board's NextForPassings, and boards without it are left as they are.
        PelvaNorPassing passing = (sender as FrameworkElement).DataContext as PelvaNorPassing;
        app.ApiServer.Displayboards.Boards.ForEach(b => b.NextForPassings.Remove(passing));
    }

    private void ClearFromAllPassingListsMenuItem_Click(object sender, RoutedEventArgs e)
    {
        PelvaNorPassing passing = (sender as FrameworkElement).DataContext as PelvaNorPassing;
        app.ApiServer.Displayboards.Boards.ForEach(b => b.Passings.Remove(passing));
    }

    private void ClearFromAllScrollingPassingsListsMenuItem_Click(object sender, RoutedEventArgs e)
    {
        // Scrolling entries are ExpandoObjects, which do not override Equals, so Remove matches
        // this exact instance on each board.
        ExpandoObject passing = (sender as FrameworkElement).DataContext as ExpandoObject;
        app.ApiServer.Displayboards.Boards.ForEach(b => b.ScrollingPassings.Remove(passing));
    }

    private void ScrollingPassingsListBox_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.Key == Key.Delete)
        {
            ExpandoObject passing = (sender as ListBox).SelectedItem as ExpandoObject;

            // With no selection, nothing is removed.
            if (passing is null) return;

            app.ApiServer.Displayboards.Boards.ForEach(b => b.ScrollingPassings.Remove(passing));
        }
    }

    private void PelvaNorPassingsListBox_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.Key == Key.Delete)
        {
            PelvaNorPassing passing = (sender as ListBox).SelectedItem as PelvaNorPassing;

            if (passing is null) return;

            // The Delete key removes the selected passing from the Passings list of every board,
            // not just this one.
            app.ApiServer.Displayboards.Boards.ForEach(b => b.Passings.Remove(passing));
        }
    }

    private void DisplayboardContextMenu_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
    {
        // Opens LayoutRoot's context menu on a left-button release as well.
        LayoutRoot.OpenContextMenu();
    }

    private void ChangeTitleMenuItem_Click(object sender, RoutedEventArgs e)
    {
        Displayboard displayboard = base.DataContext as Displayboard;
        // The German prompt is prefilled with the current description.
        string title = Interaction.InputBox("Die neue Bezeichnung zur Navigation und zur Anzeige im Displayboard:", "Bezeichnung", displayboard.BaseSettings.Description);
        // InputBox returns an empty string when cancelled, so an empty answer keeps the description.
        if (title.IsNotNullOrEmpty())
        {
            displayboard.BaseSettings.Description = title;
        }
    }
}
