/*
 * Provides a docking panel for the impulses push feature. Its constructor takes the App and its
 * ImpulsesPush instance, builds the Add Timing menu from the App's registered timing settings
 * types, and shows a demo panel when the PhotofinishSync license feature is off. Choosing a menu
 * entry creates settings for that type and appends them to the config's timing list. It then wraps
 * the same settings in a live timing added to ImpulsesPush.Timings, so the config list and the
 * runtime list grow together.
 */
using evdaro.Communication.Timing;
using evdaro.Extensions;
using evdaro.Scripting;
using evdaro.Wpf.Docking;
using evdaro.Wpf.Extensions;
using PelvaNorExchange.ImpulsesPush;
using PelvaNorExchange.Licensing;
using PelvaNorExchange.Localization;
using PelvaNorExchange.Models;
using System.ComponentModel.DataAnnotations;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Window = System.Windows.Window;

namespace PelvaNorExchange.Views
{
    public partial class ImpulsesView : UserControl, IDockingView
    {
        public string Title => Strings.ImpulsesPush;
        public ImageSource Icon => null;

        public ImpulsesPush.ImpulsesPush ImpulsesPush { get; set; }

        App app;
        public ImpulsesView()
        {
            // The App is fetched first because the constructor immediately uses its API server,
            // its registered types and its license.
            app = System.Windows.Application.Current as App;

            InitializeComponent();



            ImpulsesPush = app.ApiServer.ImpulsesPush;

            InitializeTimingsMenu();

            DemoPanel.Visibility = !app.License.IsFeatureEnabled(LicensesFeatures.PhotofinishSync) ? Visibility.Visible : Visibility.Collapsed;

            DataContext = this;


        }

        /// <summary>
        /// Replaces any existing menu. A separator is inserted whenever two consecutive types
        /// differ in namespace, so registering A.X, A.Y, B.Z gives X, Y, separator, Z, while an
        /// unordered list would give more separators.
        /// </summary>
        private void InitializeTimingsMenu()
        {
            AddTimingButton.ContextMenu = new System.Windows.Controls.ContextMenu();

            Type lastTimingType = null;
            foreach (var iTimingType in app.RegisteredTimingSettingsTypes)
            {
                if ((lastTimingType != null) && (lastTimingType.Namespace != iTimingType.Namespace))
                {
                    AddTimingButton.ContextMenu.Items.Add(new Separator());
                }

                // The header is the type name with "ImpulsesPushTimingSettings" removed, e.g.
                // "FooImpulsesPushTimingSettings" becomes "Foo", and that text is looked up in the
                // resource strings.
                var item = new System.Windows.Controls.MenuItem()
                {
                    Header = evdaro.Localization.Strings.ResourceManager.GetStringOrPlaceholder(iTimingType.Name.Replace("ImpulsesPushTimingSettings", "") ?? ""),

                };

                // Each foreach iteration has its own iTimingType, so every item's handler adds the
                // type it was built for.
                item.Click += (sende, evnt) =>
                {
                    AddTimingPort(iTimingType);
                };

                AddTimingButton.ContextMenu.Items.Add(item);

                lastTimingType = iTimingType;
            }
        }

        /// <summary>
        /// The settings object added to the config list is the same one handed to the new timing,
        /// so both lists refer to one settings instance.
        /// </summary>
        private void AddTimingPort(Type timingType)
        {

            var timingSettings = new ImpulsesPushTimingSettings()
            {
                TimingSettings = TimingSettings.CreateTimingSettings(timingType),
            };

            app.AppHelper.Config.Value.ImpulsesPush.Timings.Add(timingSettings);

            var timing = new ImpulsesPushTiming(ImpulsesPush, timingSettings);
            ImpulsesPush.Timings.Add(timing);

        }

        public async void OnOpened()
        {
        }

        public void OnClosed()
        {
        }

        private void AddTimingButton_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            (sender as FrameworkElement).OpenContextMenu();

        }

        private void Button_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            ImpulsesPush.Settings.ShowSettingsWindow();
        }

        private void AddTimingButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            (sender as System.Windows.Controls.Button).OpenContextMenu();
        }
    }
}
