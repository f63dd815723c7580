/*
 * Provides a docking panel for the shared displayboard collection: the user can add boards of four
 * kinds, and, when a debugger is attached, can inject generated passings. OnOpened takes the
 * collection from the running App's API server and shows a demo panel when the displayboard
 * license feature is off. It sets the view as its own binding source only after that. Each "new"
 * menu item builds default settings, passes them with the collection to the board's constructor,
 * and hands the board to AddBoard. The two fake buttons take their timing point and start-field
 * names from the first board's settings.
 */
using evdaro.Extensions;
using evdaro.Wpf.Docking;
using evdaro.Wpf.Extensions;
using PelvaNorExchange.Displayboards;
using PelvaNorExchange.Displayboards.AlgeTiming;
using PelvaNorExchange.Displayboards.Custom;
using PelvaNorExchange.Displayboards.Fds;
using PelvaNorExchange.Displayboards.Screens;
using PelvaNorExchange.Licensing;
using PelvaNorExchange.Localization;
using PelvaNorExchange.Models;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Window = System.Windows.Window;

namespace PelvaNorExchange.Views
{
    public partial class DisplayBoardView : UserControl, IDockingView
    {
        /// <summary>
        /// Assigned in OnOpened; every click handler dereferences it, so they all depend on
        /// OnOpened having run first.
        /// </summary>
        public Displayboards.Displayboards Displayboards { get; set; }

        public string Title => Strings.DisplayboardsControl;
        public ImageSource Icon => null;


        App app;
        public DisplayBoardView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Despite being async void there is no await, so the whole body runs synchronously. If
        /// Application.Current is not an App, the cast yields null and the first access to app
        /// throws.
        /// </summary>
        public async void OnOpened()
        {
            app = System.Windows.Application.Current as App;

            // The unconditional break ends the loop after its first pass, so the body runs exactly
            // once.
            while(true)
            {
                Displayboards = app.ApiServer.Displayboards;
                // The demo panel is shown only when the DisplayBoards feature is not enabled in
                // the license.
                DemoPanel.Visibility = !app.License.IsFeatureEnabled(LicensesFeatures.DisplayBoards) ? Visibility.Visible : Visibility.Collapsed;

                // Whether the fake buttons appear is decided only once, from the debugger state
                // when the view opens.
                FakeAnnouncementButton.Visibility = Debugger.IsAttached ? Visibility.Visible : Visibility.Collapsed;
                FakePassingButton.Visibility = Debugger.IsAttached ? Visibility.Visible : Visibility.Collapsed;
                break;
            }
            // The data context is set after Displayboards is filled, so the first binding pass
            // already sees the collection.
            DataContext = this;
        }


        public void OnClosed()
        {
        }

        private void AddDisplayboardButton_Click(Object sender, RoutedEventArgs e)
        {
            (sender as System.Windows.Controls.Button).OpenContextMenu();
        }

        private void NewFdsMledMenuItem_Click(Object sender, RoutedEventArgs e)
        {
            FdsMledDisplayboardSettings settings = new FdsMledDisplayboardSettings() { Description = "New FDS MLED Displayboard" };
            FdsMledDisplayboard displayboard = new FdsMledDisplayboard(Displayboards, settings);
            Displayboards.AddBoard(displayboard);
        }

        private void DisplayboardsSettingsButton_Click(Object sender, RoutedEventArgs e)
        {
            // Uses the app field, which stays null until OnOpened has run.
            Displayboards.Settings.ShowSettingsWindow("Displayboards Settings", true, this.app.MainWindow);
        }

        private void NewAlgeDlineMenuItem_Click(Object sender, RoutedEventArgs e)
        {
            AlgeDlineDisplayboardSettings settings = new AlgeDlineDisplayboardSettings() { Description = "New Alge Dline Displayboard" };
            AlgeDlineDisplayboard displayboard = new AlgeDlineDisplayboard(Displayboards, settings);
            Displayboards.AddBoard(displayboard);
        }

        private void NewDisplayboardWinSEDMenuItem_Click(Object sender, RoutedEventArgs e)
        {
            ScreensDisplayboardSettings settings = new ScreensDisplayboardSettings() { Description = "New WinSED Displayboard" };
            ScreensDisplayboard displayboard = new ScreensDisplayboard(Displayboards, settings);
            Displayboards.AddBoard(displayboard);
        }

        private void NewCustomDisplayboardMenuItem_Click(Object sender, RoutedEventArgs e)
        {
            CustomDisplayboardSettings settings = new CustomDisplayboardSettings() { Description = "New Custom Displayboard" };
            CustomDisplayboard displayboard = new CustomDisplayboard(Displayboards, settings);
            Displayboards.AddBoard(displayboard);
        }

        private void FakeAnnouncementButton_Click(Object sender, RoutedEventArgs e)
        {
            // Only the first board supplies the timing point and field names; with no boards the
            // click does nothing.
            var iDisplayboard = Displayboards.Boards.FirstOrDefault();

            if (iDisplayboard == null) return;

            Random random = new Random();
            // The loop bound is re-read on each pass. Holding left Shift generates up to 200
            // passings; otherwise it generates one.
            for (int i = 0; i < (Keyboard.IsKeyDown(Key.LeftShift) ? 200 : 1); i++)
            {
                PelvaNorPassing result = new PelvaNorPassing();
                result.TimingPointName = iDisplayboard.BaseSettings.PelvaNorAnnoucementTimingPointName;

                result._bib = RandomExtensions.Get(1, 100);
                result.Fields["firstname"] = "Alex";
                result.Fields["lastname"] = "Sample";
                result.Fields["city"] = "Sampletown";
                // Stores the current time as text, e.g. "14:00:00.00". The fake passing handler
                // later parses this start field to compute an elapsed time.
                result.AddField(iDisplayboard.BaseSettings.PelvaNorStartFieldName, DateTimeOffset.Now.ToString("HH:mm:ss.ff"));
                Displayboards.AddPassing(result);
            }
        }

        private void FakePassingButton_Click(Object sender, RoutedEventArgs e)
        {
            var iDisplayboard = Displayboards.Boards.FirstOrDefault();

            if (iDisplayboard == null) return;

            Random random = new Random();
            for (int i = 0; i < (Keyboard.IsKeyDown(Key.LeftShift) ? 200 : 1); i++)
            {

                // In time-trial mode the first queued NextForPassings entry is reused and
                // relabelled to the timing point. Otherwise, or when that queue is empty, a
                // synthetic passing is built below.
                PelvaNorPassing? result = null;
                if (iDisplayboard.BaseSettings.Mode == DisplayboardModes.Timetrial)
                {
                    result = iDisplayboard.NextForPassings.FirstOrDefault();
                    if (result != null) result.TimingPointName = iDisplayboard.BaseSettings.PelvaNorTimingPointName;
                }

                if (result == null)
                {
                    result = new PelvaNorPassing();
                    result.TimingPointName = iDisplayboard.BaseSettings.PelvaNorTimingPointName;
                    result._bib = RandomExtensions.Get(1, 100);
                    result.Fields["index"] = "H";
                    result.Fields["status"] = "S";
                    result.Fields["lanenumber"] = "1";

                }

                // The start field name is lowercased before the lookup. If the value is a string
                // that parses as a DateTimeOffset, for example start 14:00:00.00 and now
                // 14:02:30.50, then time becomes the 2 min 30.5 s span formatted by
                // ToRuntimeString. A missing field, a non-string value or an unparsable value
                // gives "Not Started".
                if (result.Fields.TryGetValue(iDisplayboard.BaseSettings.PelvaNorStartFieldName.ToLower(), out object? iFieldValue)
                    && (iFieldValue is string value) && DateTimeOffset.TryParse(value, out DateTimeOffset starttime))
                {
                    result.Fields["time"] = DateTimeOffset.Now.Subtract(starttime).ToRuntimeString();
                }
                else result.Fields["time"] = "Not Started";

                result.Fields["laptimeis1bit"] = RandomExtensions.Get(1, 500);
                Displayboards.AddPassing(result);

            }
        }
    }
}
