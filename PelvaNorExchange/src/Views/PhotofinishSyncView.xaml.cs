/*
 * Hosts the photofinish sync panel as a dockable view that edits and drives the app-wide
 * PhotofinishSync instance taken from the API server. Its handlers send the loaded photofinish
 * results as timing data to an online timing point and contest, add or delete single times, delete
 * all times, and reload the online raw data into the list after each change. File mode reads a
 * chosen .zip or .lif file, while socket mode binds a results port element and replays highlight
 * storyboards when the bound lists change. Failures during uploads and deletes are logged, and
 * file load errors are shown in a message box.
 */
using Microsoft.Win32;
using evdaro.Extensions;
using System;
using System.Windows;
using System.Windows.Controls;
using PelvaNorExchange.PhotofinishSync;
using evdaro.Wpf.Extensions;
using System.Threading.Tasks;
using evdaro.Wpf.Docking;
using System.Windows.Media;
using System.Windows.Media.Animation;
using evdaro.Competition;
using PelvaNorExchange.Licensing;
using evdaro.Communication.Extensions;
using PelvaNorExchange.Dialogs;
using PelvaNorExchange.Models;
using System.Linq;

namespace PelvaNorExchange.Views
{
    public partial class PhotofinishSyncView : UserControl, IDockingView
    {
        /// <summary>
        /// Title and Icon serve the docking host; Icon returns null, so the view offers no image.
        /// </summary>
        public string Title { get { return Localization.Strings.PhotofinishSync; } }
        public ImageSource Icon { get { return null; } }
        public PelvaNorExchange.PhotofinishSync.PhotofinishSync PhotofinishSync { get; set; }
        private App app;

        public PhotofinishSyncView()
        {
            #region InitializeComponent

            // The app object is held for its API server, licence, log and main window, which the
            // handlers use later.
            app = (Application.Current as App);

            InitializeComponent();

            // PhotofinishSync is shared with the app's PelvaNor instance, so settings edited
            // here are that instance's settings.
            PhotofinishSync = app.ApiServer.PhotofinishSync;

            #region Demo Panel

            // The demo panel shows only while the licence lacks the photofinish sync feature.
            DemoPanel.Visibility = app.License.IsFeatureEnabled(LicensesFeatures.PhotofinishSync) ? Visibility.Collapsed : Visibility.Visible;

            #endregion Demo Panel

            // XAML bindings resolve against this view, so paths start at its properties such as
            // PhotofinishSync.
            DataContext = this;
            #endregion InitializeComponent
        }

        public async void OnOpened()
        {
            // The results port section binds to the shared results port rather than to the view.
            ResultsPortElement.DataContext = PhotofinishSync.ResultsPort;
        }

        public void OnClosed() { }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // The XAML element is registered with the results port each time the Loaded event
            // fires.
            PhotofinishSync.ResultsPort.AddElement(ResultsPortElement);
        }

        private void OnOperationModeSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Exactly one toolbar is shown for the File and Socket modes; any other mode hides
            // both.
            FileSyncToolBar.Visibility = PhotofinishSync.Settings.Mode == PhotofinishSyncModes.File ?
                                    Visibility.Visible : Visibility.Collapsed;

            SocketSyncToolBar.Visibility = PhotofinishSync.Settings.Mode == PhotofinishSyncModes.Socket ?
                                    Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Replaying the storyboard on each DataContext change flashes the socket list whenever a
        /// new results object is bound.
        /// </summary>
        private void OnSocketListDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            (FindResource("SocketListUpdatedStoryboard") as Storyboard).Begin(SocketListView);
        }

        private void OnRawDataDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            (FindResource("RawDataUpdatedStoryboard") as Storyboard).Begin(RawDataListView);
        }

        private async void OnAddAllClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // Upload runs first so that the following reload shows the times just sent.
                await PhotofinishSync.UploadPhotofinishResultsAsync();

                await PhotofinishSync.LoadRawDataFromServerAsync(true);
            }
            catch (Exception ex)
            {
                app.Log.Log(ex, PelvaNorExchange.Localization.Strings.ExceptionSendingTimes.Format(ex.Message));
            }
        }

        private async void OnAddClick(object sender, RoutedEventArgs e)
        {
            // Owning the dialog by the main window keeps it modal over that window.
            AddBibTimeDialog dialog = new AddBibTimeDialog
            {
                Owner = app.MainWindow
            };

            // ShowDialog returns a nullable bool, so a closed or cancelled dialog (false or null)
            // stops here.
            if (dialog.ShowDialog() != true) return;

            try
            {
                // If the bib text does not parse, bib stays 0 and that value is sent.
                int.TryParse(dialog.BibTextBox.Text, out int bib);

                (sender as FrameworkElement).IsEnabled = false;

                // Time.ParseRuntime runs after the button is disabled, so a parse exception
                // reaches the catch, which enables the button again.
                await app.ApiServer.AddTimeAsync(
                    PhotofinishSync.Settings.PelvaNorTimingPointName,
                    bib,
                    Time.ParseRuntime(dialog.TimeTextBox.Text)
                );

                // After a successful add the online list is reloaded before the button is enabled
                // again.
                await PhotofinishSync.LoadRawDataFromServerAsync(true);

                (sender as FrameworkElement).IsEnabled = true;
            }
            catch (Exception ex)
            {
                (sender as FrameworkElement).IsEnabled = true;
                app.Log.Log(ex, PelvaNorExchange.Localization.Strings.ExceptionSendingTimes.Format(ex.Message));
            }
        }

        private async void OnDeleteClick(object sender, RoutedEventArgs e)
        {
            // Each row's button takes the PelvaNorRawData of that row as its DataContext.
            PelvaNorRawData rawData = (sender as FrameworkElement).DataContext as PelvaNorRawData;

            // The question names the row's bib and time; anything but Yes cancels without a server
            // call.
            if (System.Windows.MessageBox.Show(Localization.Strings.DeleteManualTimeQuestion.Format(rawData.Bib, rawData.Time), Localization.Strings.Delete,
                MessageBoxButton.YesNo, MessageBoxImage.Warning) != MessageBoxResult.Yes) return;

            try
            {
                (sender as FrameworkElement).IsEnabled = false;

                // Only this row's entry is deleted, at the timing point set in the settings.
                await app.ApiServer.DeleteTimeAsync(PhotofinishSync.Settings.PelvaNorTimingPointName, rawData);

                await PhotofinishSync.LoadRawDataFromServerAsync(true);

                (sender as FrameworkElement).IsEnabled = true;
            }
            catch (Exception ex)
            {
                (sender as FrameworkElement).IsEnabled = true;
                app.Log.Log(ex, PelvaNorExchange.Localization.Strings.ExceptionDeletingTimes.Format(ex.Message));
            }
        }

        private void OnSettingsClick(object sender, RoutedEventArgs e)
        {
            // The settings window opens with no owner window.
            PhotofinishSync.Settings.ShowSettingsWindow(owner: null);
        }

        private async void OnFilenameSelectClick(object sender, RoutedEventArgs e)
        {
            // The file dialog starts at the last chosen file and lists only .zip and .lif files.
            var openFileDialog = new OpenFileDialog
            {
                Filter = "Photofinish files (*.zip;*.lif)|*.zip;*.lif",
                FileName = PhotofinishSync.Settings.PhotofinishFilename
            };

            // A cancelled dialog leaves the current file and settings unchanged.
            if (openFileDialog.ShowDialog() == true)
            {
                await LoadPhotofinishFileAsync(openFileDialog.FileName);
            }
        }

        private async Task ReloadPhotofinishFileAsync()
        {
            // Reload does nothing until a file name is stored in the settings.
            if (!PhotofinishSync.Settings.PhotofinishFilename.IsNullOrEmpty())
            {
                await LoadPhotofinishFileAsync(PhotofinishSync.Settings.PhotofinishFilename);
            }
        }

        private async Task LoadPhotofinishFileAsync(string fileName)
        {
            try
            {
                await PhotofinishSync.LoadPhotofinishFileAsync(fileName);
            }
            catch (Exception ex)
            {
                // Load errors are shown to the user in a message box instead of going to the log.
                MessageBox.Show(PelvaNorExchange.Localization.Strings.ExceptionLoadPhotofinishFile.Format(ex.Message), PelvaNorExchange.Localization.Strings.Error,
                MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private async void OnReloadFileClick(object sender, RoutedEventArgs e)
        {
            await ReloadPhotofinishFileAsync();
        }

        private async void OnDeleteAndSendAllClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // Unlike OnDeleteAllClick, this asks no question and clears every online time for
                // the timing point and contest before sending.
                await app.ApiServer.DeleteAllTimesOnlineAsync(PhotofinishSync.Settings.PelvaNorTimingPointName, PhotofinishSync.Settings.PelvaNorContestId);

                // The reload between delete and upload refreshes the shared online list before the
                // upload runs.
                await PhotofinishSync.LoadRawDataFromServerAsync(true);

                await PhotofinishSync.UploadPhotofinishResultsAsync();

                await PhotofinishSync.LoadRawDataFromServerAsync(true);
            }
            catch (Exception ex)
            {
                app.Log.Log(ex, PelvaNorExchange.Localization.Strings.ExceptionDeletingAndSendingTimes.Format(ex.Message));
            }
        }

        private async void OnDeleteAllClick(object sender, RoutedEventArgs e)
        {
            // This returns early only when the online list is known to be empty. If
            // PelvaNorRawData is null, the comparison is not false, so the question is still
            // asked.
            if (PhotofinishSync.PelvaNorRawData?.RawData.Any() == false) return;

            // The user must confirm with Yes before every online time is deleted.
            if (System.Windows.MessageBox.Show(Localization.Strings.DeleteAllQuestion, Localization.Strings.Delete,
                MessageBoxButton.YesNo, MessageBoxImage.Warning) != MessageBoxResult.Yes) return;

            try
            {
                (sender as FrameworkElement).IsEnabled = false;

                await app.ApiServer.DeleteAllTimesOnlineAsync(PhotofinishSync.Settings.PelvaNorTimingPointName, PhotofinishSync.Settings.PelvaNorContestId);

                await PhotofinishSync.LoadRawDataFromServerAsync(true);

                (sender as FrameworkElement).IsEnabled = true;
            }
            catch (Exception ex)
            {
                (sender as FrameworkElement).IsEnabled = true;
                app.Log.Log(ex, PelvaNorExchange.Localization.Strings.ExceptionDeletingTimes.Format(ex.Message));
            }
        }

        private async void OnSelectContestClick(object sender, RoutedEventArgs e)
        {
            // Assigning through the shared settings object changes the contest the sync uses for
            // every later call.
            PelvaNorExchange.PhotofinishSync.PhotofinishSyncSettings settings = PhotofinishSync.Settings;

            settings.PelvaNorContestId = await SelectContestDialog
                .ShowAsync(PhotofinishSync.Settings.PelvaNorContestId);

            // RefreshButton is passed so that it stays disabled while the raw data for the new
            // contest loads.
            RefreshRawData(RefreshButton);
        }

        private async void OnSelectTimingPointNameClick(object sender, RoutedEventArgs e)
        {
            PelvaNorExchange.PhotofinishSync.PhotofinishSyncSettings settings = PhotofinishSync.Settings;

            // The chosen timing point name replaces the stored one before the refresh runs.
            settings.PelvaNorTimingPointName = await SelectTimingPointDialog
                .ShowWeb(PhotofinishSync.Settings.PelvaNorTimingPointName);

            RefreshRawData(RefreshButton);
        }

        private async void OnRefreshClick(object sender, RoutedEventArgs e)
        {
            RefreshRawData(sender as FrameworkElement);
        }

        /// <summary>
        /// Called without await, so callers return at once; every exception is caught here, and the
        /// element is enabled again on both paths.
        /// </summary>
        private async void RefreshRawData(FrameworkElement element)
        {
            try
            {
                element.IsEnabled = false;

                // Unlike the reloads after add and delete, this one passes false.
                await PhotofinishSync.LoadRawDataFromServerAsync(false);

                element.IsEnabled = true;
            }
            catch (Exception ex)
            {
                element.IsEnabled = true;
                app.Log.Log(ex, PelvaNorExchange.Localization.Strings.ExceptionGettingTimes.Format(ex.Message));
            }
        }

        private void OnSocketProtocolSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The first protocol change is skipped, so the port settings are not reset and the
            // port does not reconnect on that event.
            if (firstSelectionChange)
            {
                firstSelectionChange = false;
                return;
            }

            // Later protocol changes reset the port settings to the defaults for the new protocol,
            // and the port then reconnects with them.
            PhotofinishSync.ResultsPort.ResultPortSettings.ToDefault(PhotofinishSync.Settings.SocketProtocol);

            PhotofinishSync.ResultsPort.Reconnect();
        }

        /// <summary>
        /// Starts true so the first SocketProtocol SelectionChanged event is consumed and ignored.
        /// </summary>
        private bool firstSelectionChange = true;

        private void OnResetSocketListClick(object sender, RoutedEventArgs e)
        {
            // A new empty model stamped with the current time replaces the socket results rather
            // than clearing the existing one.
            PhotofinishSync.SocketResults = new PhotofinishSocketModel
            {
                UpdatedAt = DateTime.Now
            };
        }
    }
}
