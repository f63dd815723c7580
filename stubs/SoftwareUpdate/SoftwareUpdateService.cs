// Stand-in for the maker's software update service (SoftwareUpdate), which can't be had here: it
// has no update server to ask, so every check finds no update, shows no dialog and returns false.
using System;
using System.Windows;

namespace SoftwareUpdate
{
    public class SoftwareUpdateServiceSettings
    {
        public string ApplicationName { get; private set; }

        public static SoftwareUpdateServiceSettings ForEvdaroAppService(string applicationName)
        {
            return new SoftwareUpdateServiceSettings { ApplicationName = applicationName };
        }
    }

    public class SoftwareUpdateService
    {
        public SoftwareUpdateService(SoftwareUpdateServiceSettings settings)
        {
            Settings = settings;
        }

        public SoftwareUpdateServiceSettings Settings { get; }

        /// <summary>The background check at start: finds no update, so no dialog; false (nothing accepted).</summary>
        public bool? AutomaticallyCheckForUpdatesAndShowDialog(Action<Window> prepareWindow)
        {
            return CheckForUpdatesAndShowDialog(prepareWindow);
        }

        /// <summary>The check from the menu: finds no update, so no dialog; false (nothing accepted).</summary>
        public bool? CheckForUpdatesAndShowDialog(Action<Window> prepareWindow)
        {
            return false;
        }

        /// <summary>Closes the program's main window (after an accepted update, which never comes here).</summary>
        public void CloseMainWindow()
        {
            Application.Current.Dispatcher.Invoke(() => Application.Current.MainWindow?.Close());
        }
    }
}
