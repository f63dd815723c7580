/*
 * Downloads a dongle driver installer from a fixed URL to the path supplied by the licensing
 * object in the data context, then refreshes that object's driver status text. The blocking
 * download runs on a thread-pool task, and the RunAsync extension receives the clicked button
 * together with a success callback and an error callback, each showing a message box. The
 * initialized and data-context-changed handlers do nothing.
 */
using System;
using System.Net;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using evdaro.Licensing.AlgeDongle;
using evdaro.Wpf.Extensions;

namespace evdaro.Licensing.Wpf.UserControls;

/// <summary>
/// Control that displays the current licensing information for the AlgeDongle dongle licensing.
/// </summary>
internal partial class AlgeDongleUserControl : UserControl
{
    public AlgeDongleUserControl() => InitializeComponent();
    
    private void OnInitialized(object sender, EventArgs e) { }
    
    private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e) { }

    private async void OnDinstallRequestButtonClick(object sender, RoutedEventArgs e)
    {
        // get the dongle instance from the current data context
        if (DataContext is not AlgeDongleLicensing license)
            return;
        
        // download the file to the specified location
        var source = "https://downloads.example/download/drivers/Drivers_USBKeys.exe";
        // Read once on the UI thread before the task starts, so the background lambda uses this
        // captured string.
        var localFilename = license.LocalFilename;
        await Task
            .Run(() =>
                          {
                              var uri = new Uri(source);
                              using var webClient = new WebClient();
                              // DownloadFile blocks until the transfer ends, which is why it sits
                              // inside Task.Run rather than on the UI thread.
                              webClient.DownloadFile(uri, localFilename);
                          })
            .RunAsync(sender as Button,
                                   () =>
                                   {
                                       // The message box is owned by the window that contains this
                                       // control.
                                       MessageBox.Show(this.FindVisualParent<Window>(),
                                                       "Dongle driver downloaded successfully.",
                                                       "Driver Downloaded",
                                                       MessageBoxButton.OK,
                                                       MessageBoxImage.Information);
                                   },
                                   ex =>
                                   {
                                       // The exception text follows a blank line after the fixed
                                       // message.
                                       MessageBox.Show(this.FindVisualParent<Window>(),
                                                       "Failed to download the dongle driver.\n\n" +
                                                       ex.Message,
                                                       "Error downloading the driver.",
                                                       MessageBoxButton.OK,
                                                       MessageBoxImage.Error);
                                   });                               

        // update the driver status
        await license.UpdateGetDriverStatusTextAsync();
    }
}
