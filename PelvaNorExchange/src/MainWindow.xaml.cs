/*
 * Runs the application's main window. Initialization restores the window position, starts
 * licensing and registers keyboard bindings. Loading creates the API server shared through the App
 * instance, loads the config's database, wires status items, opens the docking panel, closes the
 * splash screen and starts a background update check. The new, open and save-as handlers save the
 * current database, call LoadConfig and refresh the title, so LoadConfig is the shared path that
 * rebinds the database and re-initializes the API server. Closing the window closes the database
 * context, the docking panel and the app helper, in that order.
 */
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using evdaro.Communication.Extensions;
using evdaro.PelvaNor.WebServer.Event;
using evdaro.Wpf.Application;
using evdaro.Wpf.Commands;
using evdaro.Wpf.Extensions;
using evdaro.Wpf.Settings;
using evdaro.Wpf.Windows;
using Microsoft.EntityFrameworkCore;
using PelvaNorExchange.Communication;
using PelvaNorExchange.Dialogs;
using PelvaNorExchange.Localization;
using PelvaNorExchange.Models;
using PelvaNorExchange.Templates;
using PelvaNorExchange.Windows;
using SoftwareUpdate;
using Syncfusion.Windows.Shared;
using Syncfusion.Windows.Tools.Controls;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Controls;
using evdaro.Wpf.CommandBindings;
using evdaro.Extensions;

namespace PelvaNorExchange
{

    public partial class MainWindow : ChromelessWindow
    {
        /// <summary>
        /// Set from Application.Current in Window_Initialized. Every later handler reaches shared
        /// state (ApiServer, AppHelper, DbLoader, Docking) through it, so they depend on that event
        /// having run first.
        /// </summary>
        private App Instance { get; set; }
        /// <summary>
        /// Stays null until either the background task in Window_Loaded or the check-for-updates
        /// menu item creates it.
        /// </summary>
        private SoftwareUpdateService SoftwareUpdateService { get; set; }

        /// <summary>
        /// Refers to the same object as Instance.ApiServer once Window_Loaded assigns it. It is
        /// public because the window serves as its own DataContext.
        /// </summary>
        public Communication.PelvaNor Converter { get; set; }


        public MainWindow()
        {
            this.SetTheme();
            InitializeComponent();
        }

        private async void Window_Initialized(object? sender, EventArgs e)
        {
            Instance = Application.Current as App;
            // Called after Instance is assigned, because the title is read from
            // Instance.AppHelper.
            UpdateTitle();

            //Restore window position
            new WindowPersistance(this, Instance.AppHelper.Settings.Value.WindowPosition);

            // Licensing is awaited before the keyboard bindings start, so bindings are only
            // registered once licensing has finished.
            await Instance.License.StartLicensing();

            Instance.CommandBindings.Start(Instance.AppHelper.KeyboardBindingsFilename, this);
            
            // Decided once at startup: the debug menu appears only if a debugger is attached at
            // that moment.
            DebugMenuItem.Visibility = Debugger.IsAttached ? Visibility.Visible : Visibility.Collapsed;
        }

        public void UpdateTitle()
        {
            // For example, a config file named Race.json gives the title "(Race) - " followed by
            // the localized title. The config handlers call this again after the filename changes.
            Title = $"({Path.GetFileNameWithoutExtension(Instance.AppHelper.Config.Filename)}) - {Strings.Title}";
        }
        
        private async void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The API server is created here, and LoadConfig below assigns its EventSettings
            // before it calls InitializeAsync.
            Instance.ApiServer = new Communication.PelvaNor();

            // The body runs once and leaves through the break at its end.
            while (true)
            {
                //Force initial cloud settings
                if (Instance.ApiServer.SettingsError)
                {
                    // Opens the settings dialog modally, so loading waits until the user closes
                    // it. The check runs only once, because the loop always breaks.
                    MenuItem_Click_3(null, null);
                }
                
                // Awaited, so the selected event checked below is the one InitializeAsync loaded,
                // and a load error reaches the application's exception handler.
                await LoadConfig();

                Converter = Instance.ApiServer;
                // Set after Converter is assigned so the exporter bindings in the XAML resolve
                // against Converter.PelvaNorExporters.
                DataContext = this;
            
                // The warning appears only when online sending is enabled and the loaded event is
                // both selected and checked out.
                if (Instance.AppHelper.Config.Value.Converter.UsePelvaNorOnline)
                {
                    if (Instance.ApiServer.SelectedEvent != null && Instance.ApiServer.SelectedEvent.IsCheckedOut)
                    {
                        MessageBox.Show(Strings.EventIsCheckedOutButStillSendingToOnline,
                            Strings.Warning, MessageBoxButton.OK,
                            MessageBoxImage.Warning);
                    }
                }
                
                // Passes the window's XAML status items to the exporter receiver and the SignalR
                // redirect objects of the API server.
                Instance.ApiServer.ExporterReceiver.AddElement(ExporterReceiverItem);
                Instance.ApiServer.RemoteRedirectSignalR.AddElement(RemoteRedirectSignalRItem);

                // The docking panel is built only after the config is loaded and DataContext is
                // set.
                Instance.Docking = new DockingPanel(DockingManager);
                Instance.Docking.Show();
                
                // The splash screen closes with zero duration once the main layout has been shown.
                Instance.SplashScreen.Close(TimeSpan.Zero);
                
                break;
            }

            // Runs off the UI thread after a two-second pause, so startup finishes first. Any
            // exception from creating the service or from the update dialog is caught, and the
            // window keeps running.
            await Task.Run(() =>
            {
                try
                {
                    Thread.Sleep(2000);
                    
                    SoftwareUpdateService = new SoftwareUpdateService(SoftwareUpdateServiceSettings.ForEvdaroAppService("PelvaNorExchange"));

                    // When the automatic check returns true, the service is told to close the main
                    // window. The update window is themed from this window.
                    if (SoftwareUpdateService.AutomaticallyCheckForUpdatesAndShowDialog(updateWindow => updateWindow.SetTheme(this)) == true)
                    {
                        SoftwareUpdateService.CloseMainWindow();
                    }
                }
                catch (Exception)
                {
         
                }
            });
        }
        
        /// <summary>
        /// Start exporter 2.
        /// </summary>
        private async void MenuItem_Click_14(object sender, RoutedEventArgs e)
        {
            // Obtains an event client and switches on exporter id 2. The id is fixed here, unlike
            // the Copy handler, which takes it from the clicked row.
            var client = await Instance.ApiServer.GetEventClientAsync();
            var export = await client.GetExportersAndStatusAsync();

            await client.ControlExporterAsync(2, true);
        }

        /// <summary>
        /// Quit application.
        /// </summary>
        private void Window_Closed(object? sender, EventArgs e)
        {
            // The database context is closed before the docking panel and the app helper are shut
            // down.
            Instance.DbLoader.CloseContext();
            Instance.Docking.Close();
            Instance.AppHelper.Close();
        }

        /// <summary>
        /// License.
        /// </summary>
        private void LicenseMenuItem_Click(object sender, RoutedEventArgs e)
        {
            Instance.License.ShowLicenseInformation();
        }

        /// <summary>
        /// Exit the application.
        /// </summary>
        private void MenuItem_Click_11(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Edit keyboard bindings.
        /// </summary>
        private void AddKeyboardButton_Click(object sender, RoutedEventArgs e)
        {
            EditKeyboardBindingsWindow.Show(Instance.CommandBindings);
        }

        /// <summary>
        /// New config.
        /// </summary>
        private async void MenuItem_Click_5(object sender, RoutedEventArgs e)
        {
            // Pending changes are saved before the prompt, so they are kept even if the user
            // cancels.
            Instance.DbLoader.SaveChanges();

            // A new config is loaded only when the prompt is confirmed; after a cancel the current
            // database stays open.
            if (Instance.AppHelper.PromptForNewConfig())
            {
                await LoadConfig();
                UpdateTitle();
            }
        }

        /// <summary>
        /// Open config.
        /// </summary>
        private async void MenuItem_Click_6(object sender, RoutedEventArgs e)
        {
            Instance.DbLoader.SaveChanges();

            if (Instance.AppHelper.PromptForLoadConfig())
            {
                await LoadConfig();
                UpdateTitle();
            }
        }

        /// <summary>
        /// Save config as.
        /// </summary>
        private async void MenuItem_Click_7(object sender, RoutedEventArgs e)
        {
            // The current database path is captured before the prompt, because the copy target
            // below is computed from Config.Filename after the prompt.
            var oldFilename = Instance.DbLoader.Filename;

            if (Instance.AppHelper.PromptForSaveConfigAs())
            {
                //Save current config first
                Instance.DbLoader.SaveChanges();
                
                // For example, saving as Race2.json with application id A gives Race2.A.db in the
                // same folder. This is the name LoadConfig computes, so it then opens the copy.
                var newFilename = Path.Combine(Path.GetDirectoryName(Instance.AppHelper.Config.Filename), $"{Path.GetFileNameWithoutExtension(Instance.AppHelper.Config.Filename)}.{Instance.AppHelper.ApplicationId}.db");
                // Overwrites any database already at the new path; the old database file is left
                // where it is.
                File.Copy(oldFilename, newFilename, true);
                
                await LoadConfig();
                UpdateTitle();
            }
        }
        
        /// <summary>
        /// Load config.
        /// </summary>
        private async Task LoadConfig()
        {
            // Event settings reach the API server before the database is loaded and before
            // InitializeAsync runs at the end.
            Instance.ApiServer.EventSettings = Instance.AppHelper.Config.Value.Converter;
            
            var config = Instance.AppHelper.Config;

            // The database path is derived from the config file: same folder, the config's name,
            // the application id and a .db extension.
            var filename = Path.Combine(Path.GetDirectoryName(config.Filename), $"{Path.GetFileNameWithoutExtension(config.Filename)}.{Instance.AppHelper.ApplicationId}.db");

            // An empty DatabaseFilename marks a config that has never been linked to a database.
            // In that case the shared autosave file from the documents folder is moved to this
            // config's own database path, replacing any file already there. A failed move is
            // shown, and loading continues and opens whatever is at the new path.
            if (config.Value.DatabaseFilename.IsNullOrEmpty())
            {
                //old version, move file from config folder to new files path
                var oldFilename = Instance.AppHelper.GetDocumentsFilename("PelvaNorAutosave.db");
                
                try
                {
                    if(File.Exists(oldFilename))
                        File.Move(oldFilename, filename, true);
                }
                catch (Exception e)
                {
                    MessageBox.Show(e.Message, Strings.Warning, MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
            
            try
            {
                Instance.DbLoader.Load(filename, true);
            }
            catch (Exception e)
            {
                // On a load failure the context is closed, the file is renamed with a .backup
                // suffix (replacing any earlier backup) and Load is tried again. A second failure
                // is not caught here.
                MessageBox.Show($"{Strings.ConfigFileCorrupted}{e.Message}", Strings.Warning, MessageBoxButton.OK, MessageBoxImage.Error);
                
                //corrupted
                Instance.DbLoader.CloseContext();
                
                //Keep a copy
                if(File.Exists(filename))
                    File.Move(filename, $"{filename}.backup", true);
                
                // Reopens the original path, where no file remains if the rename succeeded.
                Instance.DbLoader.Load(filename, true);
            }

            // Only the file name is stored. A non-empty value means later loads skip the autosave
            // move above.
            config.Value.DatabaseFilename = Path.GetFileName(filename);
            
            // The API server is initialized only after the database is in place, and the title is
            // refreshed afterwards.
            await Instance.ApiServer.InitializeAsync();
            UpdateTitle();
        }

        /// <summary>
        /// Copy.
        /// </summary>
        private async void MenuItem_Click_8(object sender, RoutedEventArgs e)
        {
            // The row's model comes from the clicked element's DataContext. If it is not an
            // ExporterAndStatusModel, exporter is null, and the resulting exception inside the try
            // is ignored.
            var exporter = (sender as FrameworkElement).DataContext as ExporterAndStatusModel;

            try
            {
                var client = await Instance.ApiServer.GetEventClientAsync();
                // The returned list replaces PelvaNorExporters, which refreshes the Start/Stop
                // rows. Errors are ignored and leave the list unchanged.
                Instance.ApiServer.PelvaNorExporters = await client.ControlExporterAsync(exporter.Exporter.Id, true);
            }
            catch (Exception)
            {
                
            }
        }

        /// <summary>
        /// Stop copy.
        /// </summary>
        private async void MenuItem_Click_9(object sender, RoutedEventArgs e)
        {
            var exporter = (sender as FrameworkElement).DataContext as ExporterAndStatusModel;

            try
            {
                var client = await Instance.ApiServer.GetEventClientAsync();
                // Works like the Copy handler but passes false to stop the exporter, and replaces
                // the list with the returned one.
                Instance.ApiServer.PelvaNorExporters = await client.ControlExporterAsync(exporter.Exporter.Id, false);
            }
            catch (Exception)
            {
         
            }
        }

        /// <summary>
        /// Select event.
        /// </summary>
        private async void MenuItem_Click_1(object sender, RoutedEventArgs e)
        {
            await SelectEventDialog.ShowAsync();
        }

        /// <summary>
        /// PelvaNor settings.
        /// </summary>
        private void MenuItem_Click_3(object? sender, RoutedEventArgs? e)
        {
            // Owned by this window, so the dialog stays above it while ShowDialog blocks until the
            // dialog is closed.
            var pelvaNorSettingsWindow = new PelvaNorSettingsWindow() { Owner = this };
            
            pelvaNorSettingsWindow.ShowDialog();
        }

        /// <summary>
        /// About.
        /// </summary>
        private void MenuItem_Click_12(object sender, RoutedEventArgs e)
        {
            new AboutWindow("PelvaNorExchange", true).ShowDialog();
        }

        /// <summary>
        /// Example config file.
        /// </summary>
        private void MenuItem_Click_13(object sender, RoutedEventArgs e)
        {
            "https://github.com/EvdaRo/PelvaNorExchange".StartBrowser();
        }

        /// <summary>
        /// Check for updates.
        /// </summary>
        private void MenuItem_Click_16(object sender, RoutedEventArgs e)
        {
            try
            {
                // The background task in Window_Loaded may not have created the service yet, or
                // failed to; it is then created here. A result of true shuts down the whole
                // application.
                SoftwareUpdateService ??= new SoftwareUpdateService(SoftwareUpdateServiceSettings.ForEvdaroAppService("PelvaNorExchange"));
                // Unlike the automatic check, the update window is themed without passing this
                // window, and a true result shuts down the whole application.
                if (SoftwareUpdateService.CheckForUpdatesAndShowDialog(updateWindow => updateWindow.SetTheme()) == true)
                {
                    System.Windows.Application.Current.Shutdown();
                }
            }
            catch (Exception ex)
            {
                // Failures to create the service or to check are shown to the user instead of
                // being ignored.
                MessageBox.Show(ex.Message, Strings.Warning, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Open settings folder.
        /// </summary>
        private void MenuItem_Click_17(object sender, RoutedEventArgs e)
        {
            Instance.AppHelper.OpenSettingsFolder();
        }

        private void Window_Activated(object? sender, EventArgs e)
        {
            // Title bar brushes switch between the active and inactive theme resources.
            // FindResource throws if a key is missing, and the as-cast gives null if the resource
            // is not a Brush.
            TitleBarBackground = FindResource("ActiveTheme.BlackBackgroundBrush") as Brush;
            TitleBarForeground = FindResource("ActiveTheme.WhiteBrush") as Brush;
        }

        private void Window_Deactivated(object? sender, EventArgs e)
        {
            TitleBarBackground = FindResource("InActiveTheme.Castlight.BlackBackgroundBrush") as Brush;
            TitleBarForeground = FindResource("InActiveTheme.Castlight.WhiteBrush") as Brush;
        }

        private void Window_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Ctrl+Alt+Shift+Z, the modifiers of the program's other shortcuts, opens the example
            // config page; Z alone is typing and Ctrl+Z is undo.
            if ((e.Key == Key.System ? e.SystemKey : e.Key) == Key.Z && Keyboard.Modifiers == (ModifierKeys.Control | ModifierKeys.Alt | ModifierKeys.Shift))
            {
                // Passes null arguments because the handler does not use them.
                MenuItem_Click_13(null, null);
            }
        }

        /// <summary>
        /// Show edit globals.
        /// </summary>
        private void MenuItem_Click_20(object sender, RoutedEventArgs e)
        {
            // Allows only one edit-globals window: an open one is brought into view and focused;
            // otherwise a new one is shown without blocking.
            if (EditGlobalsWindow.Instance != null)
            {
                EditGlobalsWindow.Instance.BringIntoView();
                EditGlobalsWindow.Instance.Focus();
            }
            else
            {
                new EditGlobalsWindow().Show();
            }
        }

        /// <summary>
        /// Edit settings.
        /// </summary>
        private void MenuItem_Click_21(object sender, RoutedEventArgs e)
        {
            // Opened modally, so the main window waits until the config window closes.
            new PelvaNorConfigWindow().ShowDialog();
        }

        private async void MenuItem_Click_10(object sender, RoutedEventArgs e)
        {
            // Asks the API server to refresh all of its data.
            await Instance.ApiServer.RefreshAllAsync();
        }

        /// <summary>
        /// Open config folder.
        /// </summary>
        private void MenuItem_Click_22(object sender, RoutedEventArgs e)
        {
            // Opens the file explorer with the current config file selected.
            Instance.AppHelper.Config.Filename.OpenExplorerWithFileSelected();
        }
        
        /// <summary>
        /// Reset docking state.
        /// </summary>
        private void MenuItem_Click_24(object sender, RoutedEventArgs e)
        {
            // The docking state file is DockingState.xml in the documents path.
            Instance.Docking.ResetDockingState(Instance.AppHelper.GetFilename(Instance.AppHelper.DocumentsPath, "DockingState.xml"));
        }
    }
}
