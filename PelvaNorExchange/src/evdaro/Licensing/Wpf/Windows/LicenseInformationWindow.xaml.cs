/*
 * Shows the licenses known to a LicensingManager. On initialization it runs a license check and
 * collects the manager's Dongle, scr and AlgeDongle when present, plus any XmlLicensing items
 * added through AddLicense. It binds that list to the items control and only then sets the manager
 * as DataContext. Update repeats the same gathering, Copy puts the machine id on the clipboard,
 * and a key sequence can set the manager's manual override flag.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using evdaro.Licensing.Xml;
using evdaro.Wpf.Extensions;

namespace evdaro.Licensing.Wpf.Windows;

internal partial class LicenseInformationWindow : Window
{
    private readonly LicensingManager manager;
    /// <summary>
    /// Filled by AddLicense and appended after the manager's own entries on every refresh, so items
    /// added before Initialized fires appear in the first list.
    /// </summary>
    private List<XmlLicensing> items = [];
    /// <summary>
    /// Set by F1 and cleared by any other non-letter key; a letter pressed while it is set leaves
    /// it set.
    /// </summary>
    private bool enableKeyNumberOverride;

    public LicenseInformationWindow(LicensingManager manager)
    {
        this.manager = manager;
        InitializeComponent();
    }

    private async void LicenseInformationWindow_Initialized(object? sender, EventArgs e)
    {
        await InitializeAsync();

        DataContext = manager;
    }

    private async Task InitializeAsync()
    {
        await manager.CheckLicenseAsync();

        // The list holds object because the entries have different types; the order is Dongle,
        // scr, AlgeDongle, then added items.
        var licenses = new List<object>();

        if (manager.Dongle is not null)
            licenses.Add(manager.Dongle);

        if (manager.scr is not null)
            licenses.Add(manager.scr);

        if (manager.AlgeDongle is not null)
            licenses.Add(manager.AlgeDongle);

        foreach (var item in items)
            licenses.Add(item);

        // A new list is assigned each time, so a refresh replaces the shown entries rather than
        // adding to them.
        LicensesItemsControl.ItemsSource = licenses;
    }

    public void AddLicense(XmlLicensing loadable)
    {
        items.Add(loadable);
    }

    private async void Update_Click(object sender, RoutedEventArgs e)
    {
        await
            this
                .InitializeAsync()
                .RunAsync(sender as Button);
    }

    private void Copy_Click(object sender, RoutedEventArgs e)
    {
        manager.MachineId.CopyToClipboard();
    }

    private async void Window_KeyDown(object sender, KeyEventArgs e)
    {
        // Alt combinations report Key.System, so the actual key is read from SystemKey.
        var key = e.Key == Key.System ? e.SystemKey : e.Key;

        if (enableKeyNumberOverride && key is >= Key.A and <= Key.Z)
        {
            var now = DateTime.Now;

            // The letter index (A = 0 … Z = 25) must equal the day of the year modulo 26; on day
            // 30 that is 4, so only E matches.
            if (now.DayOfYear % 26 == key - Key.A)
            {
                manager._manualOverride = true;

                await manager.CheckLicenseAsync();
            }
        }
        else
        {
            // This tests e.Key rather than the resolved key, so Alt+F1 arrives as Key.System and
            // clears the flag instead of setting it.
            if (e.Key == Key.F1)
                enableKeyNumberOverride = true;
            else
                enableKeyNumberOverride = false;
        }
    }
}
